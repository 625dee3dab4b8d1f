/*
 * Keeps a static registry of playing sound effects. Play looks up a clip through
 * SoundEffectsController, starts a SoundTrack, records it by name in list_curSfx and raises
 * OnSFXStarted. Looping sounds are tracked apart in list_loops, keyed by the requested name, and a
 * second loop of the same name is refused. The stop methods stop and destroy the audio object of
 * the first matching entry and drop it from its list, while soundDestroyEvent removes one-shot
 * entries when their track is destroyed and raises OnSFXFinished. Nothing plays unless
 * StaticParams.isSound is set and the clip lookup returned a clip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SFX : MonoBehaviour
{
    /// <summary>
    /// Pairs a track with the name that StopSingle, StopLoop and IsSFXPlayingNow search by.
    /// </summary>
    public class TalkParams
    {
        public string targetName;
        public SoundTrack track;
    }
    /// <summary>
    /// These lists are static, so every SFX component and every caller shares them; keeping loops
    /// and one-shots apart means each stop method searches only its own kind.
    /// </summary>
    private static List<TalkParams> list_loops = new List<TalkParams>();
    private static List<TalkParams> list_curSfx = new List<TalkParams>();

    public delegate void SFXPlay(SoundTrack track);
    /// <summary>
    /// Subscribers receive the SoundTrack itself, not the clip name.
    /// </summary>
    public static event SFXPlay OnSFXStarted;
    public static event SFXPlay OnSFXFinished;

    public static void Play(string _clipName, float _volume = 1)
    {
        AudioClip tmpClip = SoundEffectsController.SelectSingle(_clipName);
        if (StaticParams.isSound && tmpClip)
        {
            SoundTrack tmpTrack = SoundTrack.PlaySound(tmpClip, _volume);
            tmpTrack.destroy_action += soundDestroyEvent;

            TalkParams tmpTp = new TalkParams();
            tmpTp.track = tmpTrack;
            tmpTp.targetName = _clipName;
            list_curSfx.Add(tmpTp);
            if (OnSFXStarted != null)
                OnSFXStarted(tmpTrack);
        }

    }
    public static void Play(string[] _clipName, float _volume = 1)
    {
        // One name is picked from the array, but the entry is registered under tmpClip.name rather
        // than that array element, so later lookups must use the clip's own name.
        AudioClip tmpClip = SoundEffectsController.SelectSingle(_clipName.RandomOne());
        if (StaticParams.isSound && tmpClip)
        {
            SoundTrack tmpTrack = SoundTrack.PlaySound(tmpClip, _volume);
            tmpTrack.destroy_action += soundDestroyEvent;

            TalkParams tmpTp = new TalkParams();
            tmpTp.track = tmpTrack;
            tmpTp.targetName = tmpClip.name;
            list_curSfx.Add(tmpTp);
            if (OnSFXStarted != null)
                OnSFXStarted(tmpTrack);
        }

    }
    public static void PlayLoop(string _clipName, float _volume = 1)
    {
        AudioClip tmpClip = SoundEffectsController.SelectSingle(_clipName);
        // Duplicate guard: if a loop with this name is already registered, it returns without
        // starting another. The check runs before the sound switch, so it applies even when sound
        // is off.
        foreach (var item in list_loops)
        {
            if (item.targetName == _clipName)
            {
                return;
            }
        }
        if (StaticParams.isSound && tmpClip)
        {
            TalkParams tmpTp = new TalkParams();
            tmpTp.targetName = _clipName;

            SoundTrack tmpTrack = SoundTrack.PlaySound(tmpClip, _volume, 1, int.MaxValue);
            tmpTp.track = tmpTrack;
            list_loops.Add(tmpTp);

            tmpTrack.destroy_action += soundDestroyEvent;
            if (OnSFXStarted != null)
                OnSFXStarted(tmpTrack);
        }
    }

    public static void StopLoop(string _clipName)
    {
        // ToArray iterates over a copy so the Remove below cannot break enumeration; break means
        // only the first match is stopped.
        foreach (var item in list_loops.ToArray())
        {
            if (item.targetName == _clipName)
            {
                // Unity's bool check skips a track object that is already destroyed, but the entry
                // is still removed from the list.
                if (item.track)
                {
                    item.track.AudioSrc.Stop();
                    Destroy(item.track.AudioSrc.gameObject);
                }

                list_loops.Remove(item);
                break;
            }
        }
    }

    public static void StopSingle(string _clipName)
    {
        foreach (var item in list_curSfx.ToArray())
        {
            if (item.targetName == _clipName)
            {
                if (item.track)
                {
                    item.track.AudioSrc.Stop();
                    Destroy(item.track.AudioSrc.gameObject);
                }

                list_curSfx.Remove(item);
                break;
            }
        }
    }

    /// <summary>
    /// Names must match exactly and case-sensitively; one-shots are checked first, then loops.
    /// </summary>
    public static bool IsSFXPlayingNow(string _clipName)
    {
        foreach (var item in list_curSfx)
        {
            if (item.targetName == _clipName)
            {
                return true;
            }
        }
        foreach (var item in list_loops)
        {
            if (item.targetName == _clipName)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Every track started here subscribes to this handler, loops included, so OnSFXFinished fires
    /// for loops too. Removing from the live list inside foreach works only because break leaves
    /// the loop right after Remove.
    /// </summary>
    static void soundDestroyEvent(SoundTrack track, bool atEndOfSound, float offset, AudioClip _clip)
    {

        foreach (var item in list_curSfx)
        {
            if (item.track == track)
            {
                list_curSfx.Remove(item);
                break;
            }
        }
        if (OnSFXFinished != null)
            OnSFXFinished(track);
    }
    /// <summary>
    /// Disabling any one SFX instance stops and destroys every registered loop and empties the
    /// shared list; one-shot sounds keep playing.
    /// </summary>
    void OnDisable()
    {
        foreach (var item in list_loops.ToArray())
        {
            if (item.track)
            {
                item.track.AudioSrc.Stop();
                Destroy(item.track.AudioSrc.gameObject);
            }
        }

        list_loops.Clear();
    }
}
