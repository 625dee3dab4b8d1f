using UnityEngine;

public class Scene14_Sock : MonoBehaviour
{

    public SockState currentSockState;

    public int pairNumber;

    public Vector2 defaultPosition;

    public GameObject sockPair; //СОХРАНЯЕМ ПАРНЫЙ НОСОК

    public bool busyMoveBack;   //если false - можно двигать. Ставится на время передвижения назад.
         
    public bool primary;        //Основной носок пары

    private void Awake()
    {
        defaultPosition = transform.position;
    }


    public void StoreDefaultPosition()
    {
        defaultPosition = transform.position;
    }
}

public enum SockState
{
    nowhere,
    droppedinTown,
    hanging
}
