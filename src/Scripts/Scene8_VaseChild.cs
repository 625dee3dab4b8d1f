using UnityEngine;

public class Scene8_VaseChild : MonoBehaviour
{
    public int number;
    public Vector2 defaultPosition;
    public bool placed;
    public bool busyBack;
    public int defaultSortingOrder;
    // Start is called before the first frame update
    void Start()
    {
        defaultPosition = new Vector2(transform.position.x, transform.position.y);
    }
}
