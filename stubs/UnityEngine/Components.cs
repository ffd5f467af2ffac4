// Stand-in for the engine's built-in components and assets: Animation (named clips with lengths,
// playback and clip events), AudioSource, Renderer and Material, Camera projection, Light,
// GUITexture, textures, meshes and fonts. Nothing renders or plays sound; values are kept and
// playback state and clip events run on the frame clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
        internal AnimationEvent Copy() { return (AnimationEvent)MemberwiseClone(); }
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        /// <summary>Keeps a copy of the event, so one event object can be reused for several clips.</summary>
        public void AddEvent(AnimationEvent evt) { events.Add(evt.Copy()); }
        internal AnimationClip Copy()
        {
            AnimationClip c = new AnimationClip { length = length, name = name };
            c.events.AddRange(events.Select(e => e.Copy()));
            return c;
        }
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
        public WrapMode wrapMode = WrapMode.Default;
        public bool enabled;
        public string name { get { return clip.name; } }
        public float length { get { return clip.length; } }
    }

    public class Animation : Behaviour, IEnumerable
    {
        internal List<AnimationState> states = new List<AnimationState>();
        public WrapMode wrapMode
        {
            get { return mWrapMode; }
            set { mWrapMode = value; foreach (AnimationState s in states) s.wrapMode = value; }
        }
        WrapMode mWrapMode = WrapMode.Default;
        public AnimationClip clip;
        public bool playAutomatically;

        /// <summary>Adds a named clip of the given length (host use: the clips stand in for the art).</summary>
        public AnimationState AddClip(string name, float length)
        {
            AnimationClip c = new AnimationClip { name = name, length = length };
            AnimationState s = new AnimationState { clip = c, wrapMode = mWrapMode };
            states.Add(s);
            if (clip == null) clip = c;
            return s;
        }

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.clip.name == name); } }
        public bool isPlaying { get { return states.Any(s => s.enabled); } }
        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            foreach (AnimationState o in states) o.enabled = false;
            s.enabled = true;
            s.time = 0;
            FireEvents(s, -1f, 0f);
            return true;
        }
        public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } }

        void FireEvents(AnimationState s, float from, float to)
        {
            foreach (AnimationEvent e in s.clip.events.Where(e => e.time > from && e.time <= to).OrderBy(e => e.time).ToList())
            {
                if (!s.enabled || destroyed) return;
                gameObject.SendMessage(e.functionName, e.messageOptions);
            }
        }

        internal void Tick(float dt)
        {
            if (!enabled) return;
            foreach (AnimationState s in states.ToList())
            {
                if (!s.enabled) continue;
                float from = s.time;
                s.time += dt * s.speed;
                if (s.time < s.clip.length) { FireEvents(s, from, s.time); continue; }
                FireEvents(s, from, s.clip.length);
                if (!s.enabled) continue;
                WrapMode mode = s.wrapMode == WrapMode.Default ? WrapMode.Once : s.wrapMode;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
                {
                    s.time = s.clip.length > 0 ? s.time % s.clip.length : 0;
                    FireEvents(s, -1f, s.time);
                }
                else if (mode == WrapMode.ClampForever) s.time = s.clip.length;
                else { s.enabled = false; s.time = 0; }
            }
        }

        internal override void CopyState(Component original, Func<object, object> map)
        {
            Animation o = (Animation)original;
            states = o.states.Select(s => new AnimationState { clip = s.clip.Copy(), speed = s.speed, wrapMode = s.wrapMode }).ToList();
            clip = o.clip == null ? null : states.First(s => s.clip.name == o.clip.name).clip;
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public bool loop;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1, 1);
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public void SetTexture(string property, Texture texture) { textures[property] = texture; if (property == "_MainTex") mainTexture = texture; }
        public void SetTextureScale(string property, Vector2 scale) { if (property == "_MainTex") mainTextureScale = scale; }
        public void SetTextureOffset(string property, Vector2 offset) { if (property == "_MainTex") mainTextureOffset = offset; }
        internal Material Copy() { return new Material { color = color, mainTexture = mainTexture, mainTextureOffset = mainTextureOffset, mainTextureScale = mainTextureScale, name = name }; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        internal override void CopyState(Component original, Func<object, object> map) { material = ((Renderer)original).material.Copy(); }
    }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Font : Object { }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    /// <summary>Perspective (or orthographic) projection for the point conversions the scripts use.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        float mAspect = -1f;
        public float aspect { get { return mAspect > 0 ? mAspect : (float)Screen.width / Screen.height; } set { mAspect = value; } }

        public static Camera main
        {
            get { return Engine.Objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float d = orthographic ? 1 : l.z;
            if (Math.Abs(d) < 1e-6f) d = 1e-6f;
            float hh = HalfHeight(orthographic ? 1 : Math.Abs(d)) * (orthographic ? 1 : Math.Sign(d));
            return new Vector3(0.5f + l.x / (2 * hh * aspect), 0.5f + l.y / (2 * hh), l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = HalfHeight(orthographic ? 1 : v.z);
            Vector3 l = new Vector3((v.x - 0.5f) * 2 * hh * aspect, (v.y - 0.5f) * 2 * hh, v.z);
            return transform.position + transform.rotation * l;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 v = new Vector3(s.x / Screen.width, s.y / Screen.height, 1f);
            if (orthographic)
            {
                Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, 0));
                return new Ray(o, transform.forward);
            }
            return new Ray(transform.position, ViewportToWorldPoint(v) - transform.position);
        }
    }
}
