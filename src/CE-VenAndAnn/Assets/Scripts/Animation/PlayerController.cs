using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class PlayerController : MonoBehaviour
{
    public PlayerType playerType;
    public Vector3 defaultPlayerSize;
    public Animator animPlayer;

    public bool amITalkingSomethingNow;

    private int wayHash;
    private bool walkNow;
    private Vector2 targetPosition;
    private Vector2 targetPlayerSize;

    private float distanseForScale;
    public List<string> list_TalkQueue = new List<string>();

    private int soundHash;

    private class WalkQueue
    {
        public Vector2 targetPosition;
        public string pointName;
    }
    private List<WalkQueue> list_WalkQueue = new List<WalkQueue>();

    private void Awake()
    {
        defaultPlayerSize = transform.localScale;
        animPlayer = GetComponent<Animator>();

        if (playerType == PlayerType.other)
        {
            animPlayer.speed = Random.RandomRange(0.6f, 1.5f);
            StartCoroutine(ChangeAnimRandomSpeedOtherChars());
        }
        animPlayer.SetFloat("fandomOffset", Random.Range(0f, 1f));
    }
    IEnumerator ChangeAnimRandomSpeedOtherChars()
    {
        while (true)
        {
            animPlayer.speed = Random.RandomRange(0.6f, 1.5f);
            yield return new WaitForSeconds(Random.RandomRange(3, 6));
        }
    }

    private void Update()
    {
        if (walkNow)
        {
            animPlayer.SetBool("Walk", true);
            transform.position = Vector2.MoveTowards(transform.position, targetPosition, Time.deltaTime * 4.5f);
            transform.localScale = Vector2.MoveTowards(transform.localScale, targetPlayerSize, Time.deltaTime / distanseForScale);
            if (Vector2.Distance(transform.position, targetPosition) == 0)
            {
                if (list_WalkQueue.Count > 0)
                {
                    targetPosition = list_WalkQueue[0].targetPosition;
                    AutoSetDirection(targetPosition);
                    list_WalkQueue.RemoveAt(0);
                }
                else
                {
                    walkNow = false;
                    animPlayer.SetBool("Walk", false);
                }
            }
        }
    }

    public virtual void OnEnable()
    {
        Talker.OnTalkFinished += Talker_OnTalkFinished;
        Talker.OnTalkStarted += Talker_OnTalkStarted;
    }
    public virtual void OnDisable()
    {
        Talker.OnTalkFinished -= Talker_OnTalkFinished;
        Talker.OnTalkStarted -= Talker_OnTalkStarted;
    }

    void Talker_OnTalkStarted(Talker.TalkParams _tp)
    {
        foreach (var item in list_TalkQueue.ToArray())
        {
            if (item == _tp.targetName)
            {
                amITalkingSomethingNow = true;
                animPlayer.SetBool("IdleTalking", true);
            }
        }
    }
    void Talker_OnTalkFinished(Talker.TalkParams _tp)
    {

        foreach (var item in list_TalkQueue)
        {
            if (item == _tp.targetName)
            {
                amITalkingSomethingNow = false;
                animPlayer.SetBool("IdleTalking", false);
                list_TalkQueue.Remove(item);
                break;
            }
        }
    }
    public void Walk(string _pointName)
    {
        targetPlayerSize = defaultPlayerSize;
        targetPosition = GameObject.Find(_pointName).transform.position;
        AutoSetDirection(targetPosition);
        list_WalkQueue.Clear();
        walkNow = true;

    }
    public void Walk(string _pointName, float _targetScale)
    {
        targetPlayerSize = new Vector2(defaultPlayerSize.x * _targetScale, defaultPlayerSize.y * _targetScale);
        targetPosition = GameObject.Find(_pointName).transform.position;
        distanseForScale = Vector2.Distance(transform.position, targetPosition);
        AutoSetDirection(targetPosition);
        list_WalkQueue.Clear();
        walkNow = true;
    }
    public void Walk(Vector2 _targetPos)
    {
        targetPlayerSize = defaultPlayerSize;
        targetPosition = _targetPos;
        AutoSetDirection(targetPosition);
        list_WalkQueue.Clear();
        walkNow = true;
    }
    public void WalkAddQueue(string _pointName)
    {
        WalkQueue tmpPoint = new WalkQueue();
        Transform tmpTransform = GameObject.Find(_pointName).transform;
        tmpPoint.targetPosition = tmpTransform.position;
        tmpPoint.pointName = tmpTransform.name;
        list_WalkQueue.Add(tmpPoint);
    }
    public void WalkStop(WalkDirection _direction)
    {
        if (_direction == WalkDirection.left)
        {
            transform.rotation = Quaternion.Euler(0, 180, 0);
        }
        else if (_direction == WalkDirection.right)
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else if (_direction == WalkDirection.inverse)
        {
            if (transform.rotation.eulerAngles.y == 0)
            {
                transform.rotation = Quaternion.Euler(0, 180, 0);
            }
            else
            {
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
        }
        walkNow = false;
    }
    public bool WalkCheck()
    {
        return walkNow;
    }
    void AutoSetDirection(Vector2 _targetPosition)
    {
        if (transform.position.x < _targetPosition.x)
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 180, 0);
        }
    }

    public bool CheckAnim(string _animNameCompare)
    {
        return animPlayer.GetCurrentAnimatorStateInfo(0).IsName(_animNameCompare);
    }

    public bool TalkDelayed(string _clipName)
    {
        if (soundHash == 0)
        {
            soundHash = SoundEffectsController.Play_By_Name_Delayed(_clipName);
        }
        if (SoundEffectsController.IsThisClipEnded(soundHash))
        {
            animPlayer.SetBool("IdleTalking", true);
            return true;
        }
        else
        {
            animPlayer.SetBool("IdleTalking", false);
            soundHash = 0;
            return false;
        }
    }
    public void SetMagic()
    {
        animPlayer.SetTrigger("Magic");
    }
    public void SetDirtSmoke(bool _enable)
    {
        foreach (var item in GetComponentsInChildren<Transform>(true))
        {
            if (item.name == "CleanSmoke")
            {
                item.gameObject.SetActive(_enable);
                break;
            }
        }
    }
    public void SetSit(bool _sit)
    {
        animPlayer.SetBool("sit", _sit);
    }
    private string lastPhrase = "";
    public void TalkQueue(string _clipName, bool _checkIsPhraseUsed = false)
    {
        list_TalkQueue.Add(_clipName);
        Talker.instance.TalkQueue(_clipName, _checkIsPhraseUsed);

    }
    public void TalkQueue(string[] _clipNames, bool _checkIsPhraseUsed = false)
    {
        var t = _clipNames.ToList();
        t = Utils.Shuffle(t);

        if (lastPhrase != t[0])
        {
            lastPhrase = t[0];
        }
        else if (t.Count > 1)
            lastPhrase = t[1];

        list_TalkQueue.Add(lastPhrase);
        Talker.instance.TalkQueue(lastPhrase, _checkIsPhraseUsed);
    }
}
