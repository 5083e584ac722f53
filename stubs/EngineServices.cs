// Stand-in for the Unity engine's values, services and UI (namespaces UnityEngine, UnityEngine.UI,
// UnityEngine.Audio, UnityEngine.SceneManagement, UnityEngine.EventSystems): only the members that
// src/ calls. What the engine would show on a screen, a speaker or a device is printed instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public record struct Vector2(float x, float y);

    public record struct Vector3(float x, float y, float z)
    {
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public record struct Quaternion(Vector3 eulerAngles)
    {
        public static Quaternion Euler(float x, float y, float z) => new Quaternion(new Vector3(x, y, z));

        public override string ToString() => eulerAngles.ToString();
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public Color(float r, float g, float b) : this(r, g, b, 1) { }

        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color magenta => new Color(1, 0, 1);

        public static Color operator *(Color c, float f) => new Color(c.r * f, c.g * f, c.b * f, c.a * f);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp(t, 0, 1);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

        public static float Round(float f) => MathF.Round(f);
    }

    public class HeaderAttribute(string header) : Attribute;
    public class HideInInspector : Attribute;
    public class SerializeField : Attribute;
    public class RangeAttribute(float min, float max) : Attribute;
    public class RequireComponent(Type requiredComponent) : Attribute;

    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute() { }
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    public class ScriptableObject : Object;
    public class Sprite : Object;
    public class Texture2D : Object;
    public class AudioClip : Object;
    public class Collider : Component;
    public class Joint : Component;

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Renderer : Component
    {
        // Whether a camera sees it; the host may hide it.
        public bool isVisible = true;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, playOnAwake = true, ignoreListenerPause;

        public void Play() => Console.WriteLine("AudioSource.Play: " + clip.name + (loop ? " (loop)" : ""));

        public void Stop() => Console.WriteLine("AudioSource.Stop: " + clip.name);
    }

    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1;
    }

    /// <summary>Keeps its parameters; in transition for a second after one changes, until Play jumps to a state.</summary>
    public class Animator : Component
    {
        public Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        public string state;
        float transitionEnd = -1;

        public void SetBool(string name, bool value)
        {
            if (GetBool(name) != value)
            {
                transitionEnd = Time.time + 1;
            }
            parameters[name] = value;
        }

        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && value;

        public void SetTrigger(string name) => SetBool(name, true);

        public bool IsInTransition(int layerIndex) => Time.time < transitionEnd;

        public void Play(string stateName)
        {
            state = stateName;
            transitionEnd = -1;
        }
    }

    public record WaitForSeconds(float seconds);

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
        public static int frameCount;
    }

    public enum KeyCode { C, R, Escape, Keypad4, Keypad5, Keypad6 }

    public static class Input
    {
        internal static KeyCode? down, up;

        public static bool GetKeyDown(KeyCode key) => down == key;

        public static bool GetKeyUp(KeyCode key) => up == key;

        public static bool GetButtonDown(string buttonName) => buttonName == "Cancel" && down == KeyCode.Escape;
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static NetworkReachability internetReachability =>
            NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                ? NetworkReachability.ReachableViaLocalAreaNetwork
                : NetworkReachability.NotReachable;

        public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL: " + url);

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            PlayerLoop.quit = true;
        }
    }

    /// <summary>Lives in a file, one key=value a line, written on every change.</summary>
    public static class PlayerPrefs
    {
        static string file = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        /// <summary>The file, set by the host.</summary>
        public static string path
        {
            get => file;
            set
            {
                file = value;
                values = null;
            }
        }

        static Dictionary<string, string> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;

        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var v) ? float.Parse(v) : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value.ToString());

        public static void SetFloat(string key, float value) => Set(key, value.ToString());

        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(file, Values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    /// <summary>The engine's six default levels.</summary>
    public static class QualitySettings
    {
        static int level;
        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;

        public static int GetQualityLevel() => level;

        public static void IncreaseLevel(bool applyExpensiveChanges) => level = Math.Min(level + 1, names.Length - 1);

        public static void DecreaseLevel(bool applyExpensiveChanges) => level = Math.Max(level - 1, 0);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawSphere(Vector3 center, float radius) => Console.WriteLine($"Gizmos.DrawSphere {center} radius {radius} {color}");

        public static void DrawLine(Vector3 from, Vector3 to) => Console.WriteLine($"Gizmos.DrawLine {from} to {to} {color}");
    }

    /// <summary>Records the calls made on it; startActivity prints the intent's calls.</summary>
    public class AndroidJavaObject
    {
        readonly string className;
        readonly List<string> calls = new List<string>();

        public AndroidJavaObject(string className) => this.className = className;

        public T GetStatic<T>(string fieldName)
        {
            var fullName = className + "." + fieldName;
            return (T)(typeof(T) == typeof(string) ? fullName : (object)new AndroidJavaObject(fullName));
        }

        // The intent's setters return the intent.
        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return (T)(object)this;
        }

        public void Call(string methodName, params object[] args)
        {
            calls.Add(methodName + "(" + string.Join(", ", args) + ")");
            if (methodName == "startActivity")
            {
                Console.WriteLine(className + ".startActivity: " + string.Join(" ", ((AndroidJavaObject)args[0]).calls));
            }
        }
    }

    public class AndroidJavaClass(string className) : AndroidJavaObject(className);
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object;
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>The build's scenes by index, each one the host's builder of that scene.</summary>
        public static List<Action> scenes = new List<Action>();
        static int active;
        static int? pending;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        // At the end of the frame: everything but DontDestroyOnLoad objects goes, the scene is built again.
        internal static void Load()
        {
            if (pending is int index)
            {
                pending = null;
                foreach (var gameObject in PlayerLoop.Objects().Where(g => !g.Root().keep))
                {
                    gameObject.Kill();
                }
                active = index;
                scenes[index]();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public record PointerEventData(Vector2 delta);

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
