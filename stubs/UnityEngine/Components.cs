// Stand-in for Unity: sprites, text, camera, sound and animator; what a player would see or hear change is printed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class SpriteRenderer : Component
    {
        Sprite shownSprite;
        public bool flipX;

        public Sprite sprite
        {
            get => shownSprite;
            set
            {
                if (shownSprite != value)
                    Engine.Show(gameObject, "sprite " + (value == null ? "none" : value.name));
                shownSprite = value;
            }
        }
    }

    public class TextMesh : Component
    {
        string shownText = string.Empty;

        public string text
        {
            get => shownText;
            set
            {
                if (shownText != value)
                    Engine.Show(gameObject, "text \"" + value + "\"");
                shownText = value;
            }
        }
    }

    public class Camera : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Here isPlaying stays true until Stop is called, unlike Unity, where it turns false once
        /// a non-looping clip ends; with no clip this still counts as playing, while Unity plays
        /// nothing.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            Engine.Show(gameObject, "plays " + (clip != null ? clip.name : name));
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Animator : Behaviour
    {
        [System.NonSerialized]
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, (float clipLength, string method, string argument)> events = new Dictionary<string, (float, string, string)>();

        // Set by the scene: the trigger's clip lasts clipLength and ends with an animation event.
        public void AddEvent(string trigger, float clipLength, string method, string argument)
        {
            events[trigger] = (clipLength, method, argument);
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
        public void SetBool(string name, bool value) => bools[name] = value;

        public void SetTrigger(string name)
        {
            if (!enabled)
                return;
            Engine.Show(gameObject, "animates " + name);
            if (events.TryGetValue(name, out var e))
                Engine.Schedule(Time.realtimeSinceStartup + e.clipLength, gameObject, e.method, e.argument);
        }
    }
}
