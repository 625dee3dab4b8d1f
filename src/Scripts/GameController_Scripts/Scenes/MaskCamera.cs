using UnityEngine;

//Scene10's dirt: while the game is started and the pointer is held, the pointer wipes a coarse grid over this
//object's BoxCollider2D; once most of the grid is wiped, the task is completed
public class MaskCamera : MonoBehaviour
{
    public bool isGameStarted;
    public bool isTaskCompleted;
    public int gridSize = 8;
    public float brushRadius = 0.6f;
    public float threshold = 0.85f;

    bool[,] wiped;
    int wipedCount;

    void Update()
    {
        if (!isGameStarted || isTaskCompleted || !Input.GetMouseButton(0))
        {
            return;
        }
        if (wiped == null)
        {
            wiped = new bool[gridSize, gridSize];
        }

        BoxCollider2D box = GetComponent<BoxCollider2D>();
        Vector3 scale = transform.lossyScale;
        Vector2 size = new Vector2(box.size.x * scale.x, box.size.y * scale.y);
        Vector2 corner = (Vector2)transform.position + new Vector2(box.offset.x * scale.x, box.offset.y * scale.y) - size / 2;
        Vector2 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        for (int x = 0; x < gridSize; x++)
        {
            for (int y = 0; y < gridSize; y++)
            {
                Vector2 cell = corner + new Vector2(size.x * (x + 0.5f) / gridSize, size.y * (y + 0.5f) / gridSize);
                if (!wiped[x, y] && Vector2.Distance(cell, pointer) <= brushRadius)
                {
                    wiped[x, y] = true;
                    wipedCount++;
                }
            }
        }
        if (wipedCount >= threshold * gridSize * gridSize)
        {
            isTaskCompleted = true;
        }
    }
}
