// Stand-in for the Unity engine's device side: Application, Input, Time, Screen, PlayerPrefs (in memory), Debug,
// Resources (what the host put in, else blank placeholders), GUI (none here), the WWW/Caching/AssetBundle names that
// AssetBundleLoader uses (nothing downloads here), and Android's java/util/Locale as SoundEffectsController calls it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Q, R, T, Z }

    public enum SystemLanguage { Arabic, Belarusian, Catalan, Chinese, English, French, German, Indonesian, Italian, Polish, Portuguese, Russian, Spanish, Ukrainian, Unknown }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                return Enum.TryParse(LanguageName(), out language) ? language : SystemLanguage.Unknown;
            }
        }

        internal static string LanguageName()
        {
            string code = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            return code == "iv" ? string.Empty : new CultureInfo(code).EnglishName;
        }

        public static NetworkReachability internetReachability
        {
            get { return Host.Reachability; }
        }

        public static string bundleIdentifier
        {
            get { return Host.BundleIdentifier; }
        }

        public static void LoadLevel(string name)
        {
            Engine.pendingLevel = name;
        }

        public static void OpenURL(string url)
        {
            // Opens nothing here and only reports the URL to the host; Unity opens it in the
            // browser.
            Host.Say("Open URL: " + url);
        }

        public static void Quit()
        {
            // Ends nothing here and only reports it; Unity closes the application.
            Host.Say("Quit");
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return Host.DeltaTime; }
        }

        public static float time
        {
            get { return (float)Engine.time; }
        }
    }

    public static class Screen
    {
        public static int sleepTimeout;

        public static int width
        {
            get { return Host.ScreenWidth; }
        }

        public static int height
        {
            get { return Host.ScreenHeight; }
        }
    }

    /// <summary>The pointer the host presses and releases; down and up hold for the one frame in which they happened.</summary>
    public static class Input
    {
        static bool held, down, up, pressQueued, releaseQueued;
        static Vector3 pressAt;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysQueued = new HashSet<KeyCode>();
        static BoxCollider2D pressedCollider;
        internal static Vector3 pointer;

        public static Vector3 mousePosition
        {
            get { return pointer; }
        }

        public static int touchCount
        {
            // Always 0 here, so code that reads touches never runs; Unity counts the fingers on
            // the screen.
            get { return 0; }
        }

        /// <summary>No touches here (touchCount is 0): any index is out of range, as on a device with none.</summary>
        public static Touch GetTouch(int index)
        {
            throw new ArgumentOutOfRangeException(nameof(index));
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && held;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        internal static void Press(Vector3 screen)
        {
            pressAt = screen;
            pressQueued = true;
        }

        internal static void Release()
        {
            releaseQueued = true;
        }

        internal static void Key(KeyCode key)
        {
            keysQueued.Add(key);
        }

        internal static void Reset()
        {
            held = down = up = pressQueued = releaseQueued = false;
            keys.Clear();
            keysQueued.Clear();
            pressedCollider = null;
        }

        internal static void NextFrame()
        {
            down = up = false;
            keys.Clear();
            keys.UnionWith(keysQueued);
            keysQueued.Clear();
            if (pressQueued)
            {
                pointer = pressAt;
                held = down = true;
                pressQueued = false;
                pressedCollider = Under();
            }
            else if (releaseQueued)
            {
                held = false;
                up = true;
                releaseQueued = false;
            }
        }

        static BoxCollider2D Under()
        {
            Camera cam = Camera.main;
            return cam ? Physics2D.Raycast(cam.ScreenToWorldPoint(pointer), Vector2.zero).collider : null;
        }

        internal static void MouseUpAsButton()
        {
            if (!up || !pressedCollider || Under() != pressedCollider) return;
            foreach (Component c in pressedCollider.gameObject.components.ToArray()) Engine.Send(c, "OnMouseUpAsButton");
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        /// <summary>
        /// Empty here: values live only in memory for this process, while Unity writes them to
        /// storage.
        /// </summary>
        public static void Save()
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Say(Convert.ToString(message, CultureInfo.InvariantCulture));
        }

        public static void LogWarning(object message)
        {
            Host.Say("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Host.Say("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Host.Say("Exception: " + exception);
        }
    }

    /// <summary>What the host put in under a path; a path nobody put in gives a blank placeholder prefab.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            // A missing path yields and keeps a placeholder here, unlike Unity, which returns
            // null.
            if (!assets.TryGetValue(path, out Object asset))
            {
                GameObject blank = Host.Prefab(new GameObject(path.Split('/').Last()));
                if (typeof(Component).IsAssignableFrom(typeof(T))) blank.AddComponent(typeof(T));
                asset = blank;
                assets[path] = asset;
            }
            return asset as T ?? (asset as GameObject)?.GetComponent<T>();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return assets.Where(a => a.Key.StartsWith(path + "/")).Select(a => a.Value).OfType<T>().ToArray();
        }

        public static void UnloadUnusedAssets()
        {
        }
    }

    /// <summary>No immediate-mode GUI here: OnGUI is never called and buttons are never pressed.</summary>
    public static class GUI
    {
        public static bool Button(Rect position, string text)
        {
            return false;
        }

        public static void Label(Rect position, string text)
        {
        }
    }

    public static class Caching
    {
        public static bool ready
        {
            get { return true; }
        }
    }

    /// <summary>Nothing downloads here: every request ends with an error.</summary>
    public class WWW
    {
        public float progress;
        public string error = "no network here";
        public AssetBundle assetBundle;

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            // Finishes at once with the error set and no bundle; Unity starts a download that the
            // caller waits on.
            return new WWW();
        }
    }

    public class AssetBundle : Object
    {
        public Object[] LoadAllAssets()
        {
            return new Object[0];
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return new T[0];
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    /// <summary>Only java/util/Locale: getDefault, US, getDisplayLanguage(Locale), from the machine's culture.</summary>
    public class AndroidJavaObject
    {
        public T Call<T>(string methodName, params object[] args)
        {
            // methodName and args are ignored: any call gives the machine's language name, which
            // fits getDisplayLanguage only; Unity calls the named Java method.
            return (T)(object)Application.LanguageName();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)(object)new AndroidJavaObject();
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject();
        }
    }
}
