/*
 * Opens the purchase dialogue as soon as the scene starts and returns to the Map scene in two
 * cases: when the configured product is bought, or when the dialogue's Close button is pressed.
 * Each close adds one attempt to a PlayerPrefs counter, which CheckIsShowAllowed reads so callers
 * can stop showing this screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using OBTAVEL_Prototype;
using OBTAVEL_Prototype.PurchaseDialogue;

public class CompulsoryPurchase : MonoBehaviour {

    public BillingManager.Products product = BillingManager.Products.SKU_ADMOB;

    PurchaseDialogueUI dialogue;

    private void Awake() {

        // A PurchaseDialogueUI must exist in the scene. Its children are searched including
        // inactive ones, so the Close button is found before the dialogue opens.
        dialogue = FindObjectOfType<PurchaseDialogueUI>();

        foreach (Transform tm in dialogue.GetComponentsInChildren<Transform>(true))
        {
            if (tm.name == "Close")
                tm.GetComponent<Button>().onClick.AddListener(
                 () =>
                 {
                     IncrementAttempts();
                     // Without a SceneLoader instance, the scene is loaded by its name instead.
                     if (SceneLoader.Instance)
                         SceneLoader.Instance.SwitchToScene(Scenes.Map);
                     else
                         Application.LoadLevel(Scenes.Map.ToString());
                 }
              );

        }
    }

    void Start() {
        dialogue.OpenDialogue();
    }

    void OnEnable() {
        BillingManager.OnPurchaseSucceded += OnPurchaseSucceded;
    }
    void OnDisable() {
        BillingManager.OnPurchaseSucceded -= OnPurchaseSucceded;
    }

    void OnPurchaseSucceded(BillingManager.Products _product, bool consumable) {

        // Purchases of other products are ignored.
        if (_product == this.product) {

            if (SceneLoader.Instance)
                SceneLoader.Instance.SwitchToScene(Scenes.Map);
            else
                Application.LoadLevel(Scenes.Map.ToString());
        }
    }

    /// <summary>
    /// A missing key reads as 0. Counts 0 through 3 allow showing, so four closes (0→4) make this
    /// return false.
    /// </summary>
    public static bool CheckIsShowAllowed() {
        if (PlayerPrefs.GetInt("CompulsoryPurchaseAttempts") <= 3)
            return true;

        return false;

    }

    public void IncrementAttempts() {
        PlayerPrefs.SetInt("CompulsoryPurchaseAttempts", PlayerPrefs.GetInt("CompulsoryPurchaseAttempts") + 1);
    }

}
