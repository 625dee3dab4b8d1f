/*
 * Holds a number and a used flag for one object.
 */
using UnityEngine;

public class Scene8_VaseParent : MonoBehaviour
{
    public int number;
    public bool isUsed;
}
