/*
 * Waits one frame, creates the GoogleManager prefab from Resources when no ManagerGoogle instance
 * exists, then loads MainMenu.
 */
using System.Collections;
using UnityEngine;

public class Preloader : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(Loader());
    }
    IEnumerator Loader()
    {

        yield return new WaitForEndOfFrame();
        if (!ManagerGoogle.Instance) Instantiate(Resources.Load<GameObject>("GoogleManager"));

        Application.LoadLevel("MainMenu");
    }
}
