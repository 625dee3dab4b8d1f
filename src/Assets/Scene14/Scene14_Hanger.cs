/*
 * Sets up a hanger with two sock slots and an effect anchor, then places socks into those slots.
 * Awake finds the slots among the hanger's child objects. DoHang moves a sock there smoothly
 * through the Hang coroutine, and DoHangFast places it at once. Both use the sockPlace_1Busy flag
 * to send the first sock to slot 1 and every later sock to slot 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scene14_Hanger : MonoBehaviour
{
    public HangerState currentHangerState;

    public Transform sockPlace1;
    public Transform sockPlace2;
    public bool sockPlace_1Busy;

    public Scene14_Sock sockAlreadyHanging;

    public Transform effectTransfom;

    private void Awake()
    {
        // The "1" test runs before the "2" test, so a child whose name contains both digits
        // becomes slot 1.
        foreach (Transform child in transform)
        {
            if (child.name.Contains("1"))
            {
                sockPlace1 = child;
            }
            else if (child.name.Contains("2"))
            {
                sockPlace2 = child;
            }
            else if (child.name == "EffectPos")
            {
                effectTransfom = child.transform;
            }
        }

    }

    public void DoHang(GameObject _sock)
    {
        if (sockPlace_1Busy)
        {
            // Only a sock sent to slot 2 has its collider turned off here.
            StartCoroutine(Hang(_sock.transform, sockPlace2, sockPlace2));
            _sock.GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            sockPlace_1Busy = true;
            StartCoroutine(Hang(_sock.transform, sockPlace1, sockPlace1));
        }
    }

    public void DoHangFast(GameObject _sock)
    {
        if (sockPlace_1Busy)
        {
            _sock.transform.position = sockPlace2.position;
            _sock.transform.parent = sockPlace2;
        }
        else
        {
            sockPlace_1Busy = true;
            _sock.transform.position = sockPlace1.position;
            _sock.transform.parent = sockPlace1;
        }
    }

    /// <summary>
    /// Each frame the sock covers deltaTime*4 of the remaining gap. At 60 fps that is about 6.7%,
    /// so it slows as it nears the slot. It is parented once it is within 0.1 units, without being
    /// snapped to the exact slot position.
    /// </summary>
    IEnumerator Hang(Transform _trFrom, Transform _to, Transform _parent)
    {
        do
        {
            _trFrom.position =
                Vector2.Lerp(_trFrom.position, _to.position, Time.deltaTime * 4);
            yield return new WaitForEndOfFrame();
        }
        while (Vector2.Distance(_trFrom.position, _to.position) > 0.1f);
        _trFrom.parent = _parent;
    }

    public Vector2 GetSockPosForEffect()
    {
        return effectTransfom.position;
    }
}


public enum HangerState
{
    empty,
    sock_1,
    socks_2
}
