/*
 * Opening the purchase dialogue only activates its own object and logs that it opened.
 */
using UnityEngine;

namespace OBTAVEL_Prototype.PurchaseDialogue
{
    public class PurchaseDialogueUI : MonoBehaviour
    {
        public void OpenDialogue()
        {
            gameObject.SetActive(true);
            Debug.Log("Purchase dialogue opened");
        }
    }
}
