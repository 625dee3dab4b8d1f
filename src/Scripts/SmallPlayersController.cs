/*
 * Makes a small character respond to clicks. Start renames the object after its type, and each
 * click is raycast from the mouse. Only the hit instance reacts: the crab walks between two points
 * and most other types play an "OnClick" animation.
 */
using UnityEngine;

public class SmallPlayersController : MonoBehaviour
{
    void Start()
    {
        gameObject.name = CurrentCharacterType.ToString();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            // Every instance raycasts on each click, and the == this test makes only the object
            // that was hit respond.
            if (hit.collider != null && hit.collider.GetComponent<SmallPlayersController>() == this)
            {
                hit.collider.GetComponent<SmallPlayersController>()
                    .OnPress(hit.collider.GetComponent<SmallPlayersController>().CurrentCharacterType);
            }
        }
    }

    public CharacterType CurrentCharacterType;

    int posNumber;
    public void OnPress(CharacterType CurrentCharacterType)
    {
        // The parameter hides the field of the same name, but Update always passes this object's
        // own type.
        switch (CurrentCharacterType)
        {
            case CharacterType.Crab:
                // posNumber starts at 0, so presses give targets 2, 1, 2, and so on.
                posNumber = posNumber == 2 ? 1 : 2;
                // Any walk in progress is stopped before the new target is set.
                GetComponent<PlayerController>().WalkStop(WalkDirection.inverse);
                GetComponent<PlayerController>().Walk("CrabWalkPos" + posNumber);
                break;
            case CharacterType.Fish:
                GetComponent<Animator>().Play("OnClick");
                break;
            case CharacterType.Fox:
                GetComponent<Animator>().Play("OnClick");
                break;
            case CharacterType.Frog:
                GetComponent<Animator>().Play("OnClick");
                break;
            case CharacterType.YellowChicken:
                GetComponent<Animator>().Play("OnClick");
                break;
            case CharacterType.BlackCrow:
                GetComponent<Animator>().Play("OnClick");
                break;
            case CharacterType.BrownLizard:
                GetComponent<Animator>().Play("OnClick");
                break;
            // WhiteBird does nothing when pressed.
            case CharacterType.WhiteBird:

                break;
        }
    }
}
