/*
 * Phrases queue by clip name and play one at a time. PlayNext takes the head of the queue, looks
 * up the last clip in SoundEffectsController's list whose name contains it, and plays it through
 * SoundTrack. That track's destroy callback ends the phrase and starts the next one. Listeners get
 * OnTalkStarted for each phrase, and OnTalkFinished when it ends, is stopped, or has nothing to
 * play because of no clip or sound being off. The field current is the shared state: null means
 * nothing is playing.
 */
using System.Collections.Generic;
using UnityEngine;

//plays the characters' phrases one after another
public class Talker : MonoBehaviour
{
    public class TalkParams
    {
        public string targetName;
        public SoundTrack track;
    }

    public static Talker instance;

    public delegate void TalkEvent(TalkParams _tp);
    public static event TalkEvent OnTalkStarted;
    public static event TalkEvent OnTalkFinished;

    private List<string> list_Queue = new List<string>();
    private List<string> list_UsedPhrases = new List<string>();
    private TalkParams current;

    void Awake()
    {
        instance = this;
    }

    public void TalkQueue(string _clipName, bool _checkIsPhraseUsed = false)
    {
        // With the check on, a name said before in this Talker's life is dropped. Every accepted
        // call records its name, checked or not.
        if (_checkIsPhraseUsed && list_UsedPhrases.Contains(_clipName))
        {
            return;
        }
        list_UsedPhrases.Add(_clipName);
        list_Queue.Add(_clipName);
        if (current == null)
        {
            PlayNext();
        }
    }

    public void StopTalkingAndClearQueue()
    {
        list_Queue.Clear();
        if (current != null)
        {
            TalkParams stopped = current;
            current = null;
            if (stopped.track)
            {
                stopped.track.AudioSrc.Stop();
            }
            if (OnTalkFinished != null)
                OnTalkFinished(stopped);
        }
    }

    void PlayNext()
    {
        // A phrase that plays nothing leaves current null, so the loop goes straight on to the
        // next name. An empty queue leaves the Talker idle.
        while (current == null && list_Queue.Count > 0)
        {
            TalkParams tp = new TalkParams();
            tp.targetName = list_Queue[0];
            list_Queue.RemoveAt(0);

            //the last clip of the name, as SoundEffectsController.Play_By_Name takes it: the language chosen last
            AudioClip clip = SoundEffectsController.list_sound_effects.FindLast(c => c.name.Contains(tp.targetName));
            if (StaticParams.isSound && clip)
            {
                current = tp;
                tp.track = SoundTrack.PlaySound(clip);
                tp.track.destroy_action += soundDestroyEvent;
            }
            if (OnTalkStarted != null)
                OnTalkStarted(tp);
            //a phrase with no clip finishes at once
            if (current == null && OnTalkFinished != null)
                OnTalkFinished(tp);
        }
    }

    void soundDestroyEvent(SoundTrack track, bool atEndOfSound, float offset, AudioClip _clip)
    {
        // Only the playing phrase's own track ends it. A callback from any other track, such as
        // one already stopped here, is ignored.
        if (current == null || current.track != track)
        {
            return;
        }
        TalkParams finished = current;
        current = null;
        if (OnTalkFinished != null)
            OnTalkFinished(finished);
        PlayNext();
    }
}
