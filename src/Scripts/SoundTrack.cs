/*
 * PlaySound makes a new object holding a SoundTrack and an AudioSource, starts the clip at the
 * given time and returns the track, so callers subscribe to its events after the call. Start
 * raises start_action, so a handler added right after PlaySound still gets it. Each frame Update
 * compares the source's time with the last time seen, and a backward jump, or a stop near the
 * clip's end, counts as one finished pass and raises complete_action. After the last pass, or once
 * the source stops, End destroys the object and raises destroy_action; the ended flag keeps
 * OnDestroy from running End twice.
 */
using UnityEngine;

public delegate void ProcessingSound(SoundTrack track);
public delegate void CompleteSound(SoundTrack track, float offset);
public delegate void DestroySound(SoundTrack track, bool atEndOfSound, float offset, AudioClip clip);

//plays one clip on its own AudioSource object; once the AudioSource has stopped, the track ends and removes its object
public class SoundTrack : MonoBehaviour
{
    public AudioSource AudioSrc;

    public event ProcessingSound start_action;
    public event CompleteSound complete_action;
    public event DestroySound destroy_action;

    int loops;
    int passes;
    float lastTime;
    bool ended;

    public static SoundTrack PlaySound(AudioClip _clip, float _volume = 1, float _pitch = 1, int _loops = 0)
    {
        return PlaySound(_clip, _volume, _pitch, 0, _loops);
    }

    public static SoundTrack PlaySound(AudioClip _clip, float _volume, float _pitch, float _timePosition, int _loops)
    {
        GameObject go = new GameObject("SoundTrack " + _clip.name);
        SoundTrack track = go.AddComponent<SoundTrack>();
        track.AudioSrc = go.AddComponent<AudioSource>();
        track.AudioSrc.clip = _clip;
        track.AudioSrc.volume = _volume;
        track.AudioSrc.pitch = _pitch;
        // loops counts extra passes: with loops 2 the source keeps looping and the track ends
        // after three passes.
        track.AudioSrc.loop = _loops > 0;
        track.loops = _loops;
        track.AudioSrc.Play();
        track.setTimePosition(_timePosition);
        return track;
    }

    public void setTimePosition(float _time)
    {
        AudioSrc.time = _time;
        lastTime = _time;
    }

    void Start()
    {
        if (start_action != null)
            start_action(this);
    }

    void Update()
    {
        if (ended || (AudioSrc.isPlaying && AudioSrc.time >= lastTime))
        {
            lastTime = AudioSrc.time;
            return;
        }

        //the clip wrapped round (a loop) or ran out (a source that ran out has stopped and put its time back to 0)
        bool passEnded = AudioSrc.isPlaying || lastTime + Time.deltaTime * AudioSrc.pitch >= AudioSrc.clip.length;
        lastTime = AudioSrc.time;
        if (passEnded)
        {
            passes++;
            if (complete_action != null)
                complete_action(this, 0);
        }
        if (!AudioSrc.isPlaying || passes > loops)
        {
            End(passEnded);
        }
    }

    void End(bool _atEndOfSound)
    {
        ended = true;
        AudioSrc.Stop();
        Destroy(gameObject);
        if (destroy_action != null)
            destroy_action(this, _atEndOfSound, 0, AudioSrc.clip);
    }

    void OnDestroy()
    {
        if (!ended)
            End(false);
    }
}
