using UnityEngine;

//on the "Music" object: plays the music clip looped, muted while the music is off
public class SoundMusicController : MonoBehaviour
{
    AudioSource src;

    //the AudioSource is added after this component, so it is taken here and not in Awake
    void Start()
    {
        src = GetComponent<AudioSource>();
        foreach (AudioClip clip in Resources.LoadAll<AudioClip>("Sounds/NonLanguage"))
        {
            if (clip.name.Contains("music"))
            {
                src.clip = clip;
                break;
            }
        }
        src.loop = true;
        src.mute = !StaticParams.isMusic;
        src.Play();
    }

    void Update()
    {
        src.mute = !StaticParams.isMusic;
    }
}
