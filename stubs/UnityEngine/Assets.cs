// Stand-in for the Unity engine's assets and devices (Resources, Sprite, Texture, Material, audio, Animation, ParticleSystem, Camera): they keep their values and draw or sound nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A texture: a name and a size.</summary>
    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    /// <summary>A texture made from or encoded to image bytes (the bytes are kept, not decoded).</summary>
    public class Texture2D : Texture
    {
        private static readonly byte[] s_BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }

        /// <summary>A blank 1x1 PNG.</summary>
        public byte[] EncodeToPNG() { return (byte[])s_BlankPng.Clone(); }
    }

    /// <summary>A sprite: a named part of a texture.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite { texture = texture, rect = rect, pivot = pivot };
            if (texture != null) sprite.name = texture.name;
            return sprite;
        }
    }

    /// <summary>A material; only its name matters.</summary>
    public class Material : Object
    {
        internal Material(string name) { this.name = name; }
    }

    /// <summary>A sound asset.</summary>
    public class AudioClip : Object { }

    /// <summary>A sound player: it keeps the clip, volume and mute and whether it was played.</summary>
    public class AudioSource : Behaviour
    {
        private float m_Volume = 1f;

        public AudioClip clip { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }

        protected internal override string ShownValue { get { return isPlaying && clip != null ? clip.name + (mute ? " (muted)" : "") : null; } }
    }

    /// <summary>How Animation.Play treats the clips already playing.</summary>
    public enum PlayMode
    {
        StopAll = 4,
    }

    /// <summary>A legacy animation player: it records the clip played.</summary>
    public class Animation : Behaviour
    {
        /// <summary>The clip last played (null before any).</summary>
        public string playedClip { get; private set; }
        public bool isPlaying { get; private set; }

        public bool Play(string animation, PlayMode mode)
        {
            playedClip = animation;
            isPlaying = true;
            return true;
        }
        public bool IsPlaying(string name) { return isPlaying && playedClip == name; }

        protected internal override string ShownValue { get { return isPlaying ? playedClip : null; } }
    }

    /// <summary>A particle effect: it records whether it plays.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>How many times Play was called.</summary>
        public int playCount { get; private set; }

        public void Play() { isPlaying = true; playCount++; }
    }

    /// <summary>A camera; screen and world coordinates are the same.</summary>
    public class Camera : Behaviour
    {
        /// <summary>The first live enabled camera; one named "Main Camera" is made in the active scene when there is none.</summary>
        public static Camera main
        {
            get
            {
                Camera camera = FindObjectOfType<Camera>();
                if (camera == null) camera = new GameObject("Main Camera").AddComponent<Camera>();
                return camera;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    /// <summary>Assets by path: a GameObject path gives a placeholder prefab named after its last segment.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        /// <summary>"Materials/..." is a Material; anything else a placeholder prefab.</summary>
        public static Object Load(string path)
        {
            return Load(path, path.StartsWith("Materials/", StringComparison.Ordinal) ? typeof(Material) : typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>The asset of type at path (the same object on each call until Reset).</summary>
        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            string key = type.FullName + ":" + path;
            Object asset;
            if (s_Loaded.TryGetValue(key, out asset) && asset != null) return asset;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = new GameObject(name, true);
                prefab.m_Placeholder = true;
                asset = type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            else if (type == typeof(Material)) asset = new Material(name);
            else if (type == typeof(Texture2D) || type == typeof(Texture)) asset = new Texture2D(0, 0) { name = name };
            else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                asset = (Object)Activator.CreateInstance(type);
                asset.name = name;
            }
            if (asset != null) s_Loaded[key] = asset;
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.Finish();
            return operation;
        }

        internal static void ResetAll()
        {
            foreach (Object asset in s_Loaded.Values)
            {
                GameObject prefab = asset as GameObject ?? (asset is Component ? ((Component)asset).gameObject : null);
                if (prefab != null) foreach (Component c in prefab.m_Components) c.m_Destroyed = true;
                if (prefab != null) prefab.m_Destroyed = true;
                asset.m_Destroyed = true;
            }
            s_Loaded.Clear();
        }
    }
}
