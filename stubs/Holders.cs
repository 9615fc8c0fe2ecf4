// Stand-in for the Unity engine and its ad service: UI, sound, animation and drawing are data
// holders that keep what they are given; no renderer, sound device or ad video is behind them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string propertyName, Color value) => colors[propertyName] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public float widthMultiplier = 1;
        public Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class ParticleSystem : Component
    {
        public float startRotation;
        float duration = 1;

        public MainModule main => new MainModule { system = this };

        public struct MainModule
        {
            internal ParticleSystem system;

            public float duration { get => system.duration; set => system.duration = value; }
        }
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public string playing;

        public void SetInteger(string name, int value) => integers[name] = value;

        /// <summary>
        /// Only the state name is kept: layer and normalizedTime are ignored, and a name with no
        /// matching state is still recorded, where Unity would log a warning and play nothing.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) => playing = stateName;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// Play sets this and nothing sets it back to false, unlike Unity, where it turns false
        /// once a clip that does not loop reaches its end.
        /// </summary>
        public bool isPlaying;
        /// <summary>Every clip started, in order.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            isPlaying = true;
            played.Add(clip);
        }

        public void PlayOneShot(AudioClip oneShot) => played.Add(oneShot);
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Canvas : Behaviour { }

    /// <summary>Editor drawing: nothing happens at play time.</summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// A plain field: it is never clamped, so it may go below 0 or above maxValue, unlike
        /// Unity's Slider, which keeps its value within its range.
        /// </summary>
        public float value;
        public float maxValue = 1;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);

            /// <summary>A listener's exception is reported like a script's, and the others still run.</summary>
            public void Invoke()
            {
                foreach (var listener in listeners.ToArray())
                {
                    try { listener(); }
                    catch (Exception e) { Engine.Report("Button.onClick", e); }
                }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        /// <summary>No UI is drawn, so the pointer is never over it.</summary>
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}

namespace UnityEngine.Monetization
{
    public enum ShowResult { Failed, Skipped, Finished }

    public delegate void ShowAdFinishCallback(ShowResult result);

    public class ShowAdCallbacks
    {
        public ShowAdFinishCallback finishCallback;
    }

    public class PlacementContent { }

    /// <summary>Plays no video: the ad counts as watched to the end.</summary>
    public class ShowAdPlacementContent : PlacementContent
    {
        public void Show(ShowAdCallbacks callbacks) => callbacks.finishCallback?.Invoke(ShowResult.Finished);
    }

    public static class Monetization
    {
        static bool initialized;

        public static bool isSupported => true;

        public static void Initialize(string gameId, bool testMode) => initialized = true;

        /// <summary>
        /// Every placement counts as ready as soon as Initialize has run, whatever gameId and
        /// testMode were given, where Unity's ad service waits for the placement to load first.
        /// </summary>
        public static bool IsReady(string placementId) => initialized;

        public static PlacementContent GetPlacementContent(string placementId) => initialized ? new ShowAdPlacementContent() : null;
    }
}

namespace UnityEngine.Advertisements
{
    /// <summary>Only here so that the scripts' using lines compile; they call nothing in it.</summary>
    public static class Advertisement { }
}
