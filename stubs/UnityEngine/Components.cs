// Stand-in for the Unity engine's built-in components and assets: Camera, BoxCollider2D and Physics2D,
// renderers, textures, sprites, particles, Animator and audio. Not a renderer: drawing and sound are state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            // Any enabled Camera is main here, the first one found; Unity takes only an enabled
            // camera tagged MainCamera.
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            // Treats every camera as unrotated and orthographic with the full screen as viewport;
            // Unity uses the camera's own projection, rotation and viewport.
            float unit = orthographicSize / (Host.ScreenHeight / 2f);
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x - Host.ScreenWidth / 2f) * unit, p.y + (screen.y - Host.ScreenHeight / 2f) * unit, p.z + screen.z);
        }
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        internal bool Contains(Vector2 point)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 center = transform.position + Vector3.Scale(offset, scale);
            return Math.Abs(point.x - center.x) <= Math.Abs(size.x * scale.x) / 2 && Math.Abs(point.y - center.y) <= Math.Abs(size.y * scale.y) / 2;
        }
    }

    public struct RaycastHit2D
    {
        public BoxCollider2D collider;

        public Transform transform
        {
            get { return collider ? collider.transform : null; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider;
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// The direction is ignored, so only boxes holding origin are hit, as with Vector2.zero in
        /// Unity; Unity casts along any other direction and hits every kind of Collider2D, not only
        /// boxes.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return RaycastAll(origin, direction).FirstOrDefault();
        }

        /// <summary>The enabled boxes of active objects that hold the point, nearest to the camera first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            return Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.enabled && c.Contains(origin))
                .OrderBy(c => c.transform.position.z).Select(c => new RaycastHit2D { collider = c }).ToArray();
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> positions = new List<Vector3> { Vector3.zero };

        public void SetVertexCount(int count)
        {
            while (positions.Count < count) positions.Add(Vector3.zero);
            if (positions.Count > count) positions.RemoveRange(count, positions.Count - count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            SetVertexCount(Math.Max(positions.Count, index + 1));
            positions[index] = position;
        }
    }

    public class Material
    {
        public Texture2D mainTexture;
    }

    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public int width { get; private set; }
        public int height { get; private set; }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[Math.Min(Math.Max(y, 0), height - 1) * width + Math.Min(Math.Max(x, 0), width - 1)];
        }

        /// <summary>
        /// Empty here: SetPixel already writes the array GetPixel reads, while Unity's Apply
        /// uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class ParticleSystem : Component
    {
        internal bool isPlaying = true, isPaused;

        public void Play(bool withChildren = true)
        {
            isPlaying = true;
            isPaused = false;
        }

        public void Stop(bool withChildren = true)
        {
            isPlaying = false;
            isPaused = false;
        }

        public void Pause(bool withChildren = true)
        {
            isPaused = true;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name)
        {
            return state != null && state == name;
        }
    }

    /// <summary>Plays a state for one second of game time (times 1/speed); parameters are stored.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        string state;
        float played;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void Play(string stateName)
        {
            state = stateName;
            played = 0;
        }

        internal void Advance()
        {
            if (!enabled || state == null) return;
            played += Time.deltaTime * speed;
            if (played >= 1) state = null;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return new AnimatorStateInfo { state = state };
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out object v) && (bool)v;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays its clip in game time: isPlaying until the clip's length has passed, unless it loops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, time;
        public bool mute, loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (!clip) return;
            isPlaying = true;
            Host.Say("Playing: " + clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        internal void Advance()
        {
            if (!isPlaying || !enabled) return;
            time += Time.deltaTime * pitch;
            if (time < clip.length) return;
            if (loop && clip.length > 0) time -= clip.length;
            else
            {
                time = 0;
                isPlaying = false;
            }
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length);
        }
    }
}
