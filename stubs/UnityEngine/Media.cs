// Stand-in for the Unity engine's sound, pictures and animation (no renderer or speaker here):
// sounds play for their clip's length in game time and show on the screen, pictures are blank.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool playOnAwake = true;
        public bool loop;
        float startedAt = -1;

        void Awake()
        {
            if (playOnAwake && clip) Play();
        }

        public void Play()
        {
            if (!clip) return;
            startedAt = Time.time;
            Console.WriteLine("sound " + clip.name + " (" + gameObject.name + ")");
        }

        public void Stop() { startedAt = -1; }

        public bool isPlaying
        {
            get { return startedAt >= 0 && clip && (loop || Time.time < startedAt + clip.length); }
        }
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();

        // The animation that a flag starts, as the controller asset would hold it: its length and
        // the animation event that its end sends to the object's scripts.
        public string eventFlag;
        public float eventDelay;
        public string eventFunction;
        float eventAt = -1;

        public void SetBool(string name, bool value)
        {
            if (value && !GetBool(name) && name == eventFlag) eventAt = Time.time + eventDelay;
            flags[name] = value;
        }

        public bool GetBool(string name) { return flags.TryGetValue(name, out var v) && v; }

        void Update()
        {
            if (eventAt < 0 || Time.time < eventAt) return;
            eventAt = -1;
            gameObject.SendMessage(eventFunction);
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public enum TextureFormat { RGB24, ARGB32 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        // Without a renderer the screen is blank and there is no GPU to upload to: the picture is
        // its size alone.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }
}
