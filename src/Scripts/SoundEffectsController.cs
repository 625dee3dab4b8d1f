/*
 * Keeps a static, language-specific library of sound clips and a queue that plays clips one after
 * another. Awake creates a persistent music object only once. It then fills list_sound_effects
 * from Resources for the device language, or for a language chosen by hand and stored in
 * PlayerPrefs. Language-change events clear the library, reload it and store the choice. Play
 * methods find clips by substring match on clip names. Clips queued by Play_By_Name_Delayed sit in
 * list_PlayQueue, with the head playing, and soundDestroyEvent starts the next clip when a queued
 * track is destroyed.
 */
using System;
using System.Collections.Generic;
using OBTAVEL_Prototype;
using UnityEngine;
using Random = UnityEngine.Random;

public class SoundEffectsController : MonoBehaviour
{
    /// <summary>
    /// These lists are static, so they are shared by every instance and persist across scene loads;
    /// LoadFromResources adds to this list but never clears it.
    /// </summary>
    public static List<AudioClip> list_sound_effects = new List<AudioClip>();
    public static List<SoundTrack> list_PlayQueue_SoundTrack = new List<SoundTrack>();
    public static List<AudioClip> list_PlayQueue = new List<AudioClip>();

    public static SoundTrack soundTrackNOW;

    public static GameObject MusicGO;

    void Update()
    {
        // Q stops every tracked sound; Z wipes all PlayerPrefs, including the manual language
        // choice.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            StopAll();
        }

        if (Input.GetKeyDown(KeyCode.Z))
        {
            Debug.Log("PlayerPrefs.DeleteAll");
            PlayerPrefs.DeleteAll();
        }
    }

    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // MusicGO is static and survives scene loads, so only the first Awake creates the music
        // object.
        if (!MusicGO)
        {
            GameObject music = new GameObject();
            music.AddComponent<SoundMusicController>();
            music.AddComponent<AudioSource>();
            music.GetComponent<AudioSource>().volume = 0.2f;
            DontDestroyOnLoad(music);
            music.name = "Music";
            MusicGO = music;
        }


        // Locale.getDefault().getDisplayLanguage(Locale.US) gives the device language's English
        // name, such as "Russian", which matches the labels in SwitchLanguage.
        AndroidJavaClass javaLocaleClass = new AndroidJavaClass("java/util/Locale");
        AndroidJavaObject localeObj = javaLocaleClass.CallStatic<AndroidJavaObject>("getDefault");
        AndroidJavaObject EN_US_Obj = javaLocaleClass.GetStatic<AndroidJavaObject>("US");
        string displayLanguage = localeObj.Call<string>("getDisplayLanguage", EN_US_Obj);

        // Without a manual choice, clips load only when the library is empty, so later scenes
        // reuse them; a stored choice always forces a clear and reload.
        if (!PlayerPrefs.HasKey("languageManual"))
        {
            if (list_sound_effects.Count == 0)
            {
                SwitchLanguage(displayLanguage);
            }
        }
        else
        {
            list_sound_effects.Clear();
            SwitchLanguage(PlayerPrefs.GetString("languageManual"));
        }
    }

    void OnEnable()
    {
        Languages.OnLangChange += Languages_OnLangChange;
    }

    void OnDisable()
    {
        Languages.OnLangChange -= Languages_OnLangChange;
        StopAll();
    }

    /// <summary>
    /// Unloading unused assets after clearing frees the old language's clips before the new set
    /// loads, and the saved choice makes later Awake calls use it.
    /// </summary>
    void Languages_OnLangChange(Languages.Language lang)
    {
        Debug.Log("Message");
        list_sound_effects.Clear();
        Resources.UnloadUnusedAssets();
        SwitchLanguage(lang.ToString());
        PlayerPrefs.SetString("languageManual", lang.ToString());
    }

    /// <summary>
    /// Maps a language name to a folder under Resources/Sounds. Several languages share the Russian
    /// set, Catalan uses Spanish, Malay uses Indonesian, and any unknown name falls back to
    /// English.
    /// </summary>
    public static void SwitchLanguage(string _language)
    {
        switch (_language)
        {
            case "Russian":
                LoadFromResources(SystemLanguage.Russian.ToString());
                break;
            case "Ukrainian":
                LoadFromResources(SystemLanguage.Russian.ToString());
                break;
            case "Belarusian":
                LoadFromResources(SystemLanguage.Russian.ToString());
                break;
            case "Kazakh":
                LoadFromResources(SystemLanguage.Russian.ToString());
                break;
            case "Turkmen":
                LoadFromResources(SystemLanguage.Russian.ToString());
                break;
            case "Kirgisian":
                LoadFromResources(SystemLanguage.Russian.ToString());
                break;
            case "Karakalpak":
                LoadFromResources(SystemLanguage.Russian.ToString());
                break;
            case "Uzbek":
                LoadFromResources(SystemLanguage.Russian.ToString());
                break;

            case "English":
                LoadFromResources(SystemLanguage.English.ToString());
                break;

            case "Spanish":
                LoadFromResources(SystemLanguage.Spanish.ToString());
                break;
            case "Catalan":
                LoadFromResources(SystemLanguage.Spanish.ToString());
                break;
            case "Portuguese":
                LoadFromResources(SystemLanguage.Portuguese.ToString());
                break;
            case "Indonesian":
                LoadFromResources(SystemLanguage.Indonesian.ToString());
                break;
            case "Malay":
                LoadFromResources(SystemLanguage.Indonesian.ToString());
                break;
            case "Hindi":
                LoadFromResources("Hindi");
                break;
            case "French":
                LoadFromResources("French");
                break;
            case "Italian":
                LoadFromResources("Italian");
                break;
            case "Polish":
                LoadFromResources("Polish");
                break;
            case "Arabic":
                LoadFromResources(SystemLanguage.Arabic.ToString());
                break;
            case "Chinese":
                LoadFromResources(SystemLanguage.Chinese.ToString());
                break;
            case "German":
                LoadFromResources(SystemLanguage.German.ToString());
                break;
            default:
                LoadFromResources(SystemLanguage.English.ToString());
                break;
        }
    }


    /// <summary>
    /// Appends clips from the language folder and then the NonLanguage folder, skipping any whose
    /// name contains "music". Because nothing is cleared here, callers clear first to avoid
    /// duplicates.
    /// </summary>
    static void LoadFromResources(string lg)
    {
        AudioClip[] audioArray_language =
            Resources.LoadAll<AudioClip>("Sounds/" + lg);
        foreach (AudioClip clip in audioArray_language)
        {
            if (clip.name.Contains("music"))
            {
                continue;
            }

            list_sound_effects.Add(clip);
        }

        AudioClip[] audioArray_nonLanguage =
            Resources.LoadAll<AudioClip>("Sounds/NonLanguage");
        foreach (AudioClip clip in audioArray_nonLanguage)
        {
            if (clip.name.Contains("music"))
            {
                continue;
            }

            list_sound_effects.Add(clip);
        }
    }

    /// <summary>
    /// Returns the stored manual choice if present, otherwise the name of
    /// Application.systemLanguage.
    /// </summary>
    public static String WhatIsTheLanguage()
    {
        if (!PlayerPrefs.HasKey("languageManual"))
        {
            return Application.systemLanguage.ToString();
        }
        else
        {
            return PlayerPrefs.GetString("languageManual");
        }
    }

    static void CreateLoadObject()
    {
        GameObject assetBundleLoaderObject = new GameObject();
        assetBundleLoaderObject.name = "Loader Object";
        assetBundleLoaderObject.AddComponent<AssetBundleLoader>();
        DontDestroyOnLoad(assetBundleLoaderObject);
    }


    //на выбор любимого звука
    public static void Play_ByType(AuType _auT)
    {
        // PlayClipAtPoint creates a sound that is not added to list_PlayQueue_SoundTrack, so
        // StopAll cannot stop it.
        AudioClip _clip = SelectSingle(_auT.ToString());
        if (StaticParams.isSound && _clip)
        {
            AudioSource.PlayClipAtPoint(_clip, Vector2.zero, 0.5f);
        }
    }

    //рандомный звук по поиску имени
    public static void Play_Random_By_Name(string _name)
    {
        // Chooses at random among all matching clips, so repeated calls can play different
        // variants.
        AudioClip _clip = SelectRandom(_name);
        if (StaticParams.isSound && _clip)
        {
            AudioSource.PlayClipAtPoint(_clip, Vector2.zero, 0.5f);
        }
    }

    /// <summary>
    /// SelectSingle finds the first match, but the loop then overwrites it, so the last clip whose
    /// name contains _name is played. It starts at once without joining the queue, though StopAll
    /// can still stop it.
    /// </summary>
    public static void Play_By_Name(string _name)
    {
        AudioClip _clip = SelectSingle(_name);
        foreach (AudioClip sound in list_sound_effects)
        {
            if (sound.name.Contains(_name))
            {
                _clip = sound;
            }
        }

        if (StaticParams.isSound && _clip)
        {
            StartNextSound(0, _clip);
        }
    }

    /// <summary>
    /// If the queue is empty the clip starts immediately, and it is added to the queue either way.
    /// For example, calling with A then B gives A playing and a queue of [A, B]; when A's track is
    /// destroyed the queue becomes [B] and B starts. The return value is the clip's hash for use
    /// with IsThisClipEnded, or 0 when no clip matched.
    /// </summary>
    public static int Play_By_Name_Delayed(string _name)
    {
        AudioClip _clip = SelectSingle(_name);
        foreach (AudioClip sound in list_sound_effects)
        {
            if (sound.name.Contains(_name))
            {
                _clip = sound;
            }
        }

        if (StaticParams.isSound && _clip)
        {
            if (list_PlayQueue.Count == 0)
            {
                StartNextSound(0, _clip);
            }

            list_PlayQueue.Add(_clip);
        }

        if (_clip)
            return _clip.GetHashCode();
        return 0;
    }

    public static int StopAnd_Play_By_Name_Delayed(string _name)
    {
        StopAll();
        return Play_By_Name_Delayed(_name);
    }

    /// <summary>
    /// Stops the tracked sources and empties both lists, so clips waiting in the queue never start.
    /// </summary>
    public static void StopAll()
    {
        foreach (SoundTrack track in list_PlayQueue_SoundTrack)
        {
            track.AudioSrc.Stop();
        }

        list_PlayQueue_SoundTrack.Clear();
        list_PlayQueue.Clear();
    }

    /// <summary>
    /// Registers the new track and makes it soundTrackNOW; its destroy handler drives the queue,
    /// and a start offset is applied only when it is greater than 0.
    /// </summary>
    static void StartNextSound(float timePosition, AudioClip _clip)
    {
        SoundTrack _current = SoundTrack.PlaySound(_clip, 1f, 1f, 0f, 0);
        list_PlayQueue_SoundTrack.Add(_current);
        soundTrackNOW = _current;
        _current.start_action += new ProcessingSound(soundStartEvent);
        _current.complete_action += new CompleteSound(soundCompleteEvent);
        _current.destroy_action += new DestroySound(soundDestroyEvent);
        _current.destroy_action += new DestroySound(Test);
        if (timePosition > 0)
        {
            _current.setTimePosition(timePosition);
        }
    }

    public static void Test(SoundTrack track, bool atEndOfSound, float offset, AudioClip _clip)
    {
    }

    static void soundStartEvent(SoundTrack track)
    {
    }

    static void soundProcessEvent(SoundTrack track)
    {
    }

    static void soundCompleteEvent(SoundTrack track, float offset)
    {
    }

    static void soundDestroyEvent(SoundTrack track, bool atEndOfSound, float offset, AudioClip _clip)
    {
        // Remove returns true only if the clip was in the queue, so a track started by
        // Play_By_Name advances the queue only when that same clip is also queued.
        bool wasQueued = list_PlayQueue.Remove(_clip);
        list_PlayQueue_SoundTrack.Remove(track);
        if (wasQueued && list_PlayQueue.Count > 0)
        {
            // After the finished clip is removed, index 0 is the next waiting clip.
            StartNextSound(0, list_PlayQueue[0]);
        }
    }

    public static bool IsThisClipEnded(int _hashForCheck)
    {
        // soundTrackNOW is replaced by each new track and is not cleared here, so the check below
        // always refers to the most recently started track.
        if (!soundTrackNOW)
        {
            return false;
        }

        // Returns true when the most recently started track's clip has the given hash.
        return soundTrackNOW.AudioSrc.clip.GetHashCode().Equals(_hashForCheck) ? true : false;
    }


    //рандомный выборщик
    static AudioClip SelectRandom(string _name)
    {
        List<AudioClip> rndList = new List<AudioClip>();
        foreach (AudioClip sound in list_sound_effects)
        {
            if (sound.name.Contains(_name))
            {
                rndList.Add(sound);
            }
        }

        if (rndList.Count == 0)
        {
            return null;
        }

        // Random.Range with int arguments excludes the upper bound, so any index from 0 to Count-1
        // can be picked.
        return rndList[Random.Range(0, rndList.Count)];
    }

    //только первый
    public static AudioClip SelectSingle(string _name)
    {
        // Returns the first match in load order, so a language-folder clip wins over a NonLanguage
        // clip with a matching name.
        foreach (AudioClip sound in list_sound_effects)
        {
            if (sound.name.Contains(_name))
            {
                return sound;
            }
        }

        return null;
    }
}
