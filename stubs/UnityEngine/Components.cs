// Stand-in for the Unity engine, not Unity itself: the built-in components that the game's scripts
// use. The console stands in for the screen and the speaker.
using System;

namespace UnityEngine
{
    public class Camera : Component
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    /// <summary>
    /// Records the last state played and the last trigger set.
    /// </summary>
    public class Animator : Component
    {
        public string state;
        public string trigger;

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
        }

        public void SetTrigger(string name)
        {
            trigger = name;
        }
    }

    /// <summary>
    /// A blank clip of a given length.
    /// </summary>
    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;

        public void Play()
        {
            Console.WriteLine($"♪ {clip.name}");
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name, Vector2 size)
        {
            this.name = name;
            this.size = size;
        }

        public Vector2 size { get; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public string sortingLayerName = "Default";

        public Bounds bounds => new Bounds { size = sprite == null ? default : new Vector3(sprite.size.x, sprite.size.y, 0) };
    }

    public enum ForceMode2D
    {
        Impulse = 1
    }

    /// <summary>
    /// While simulated, velocity and gravity move the object each frame.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        public Vector2 velocity;
        public float angularVelocity;

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force;
        }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            angularVelocity += torque;
        }

        internal void Simulate(float seconds)
        {
            if (!simulated) return;
            velocity.y -= 9.81f * seconds;
            transform.position += new Vector3(velocity.x, velocity.y, 0) * seconds;
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// A change of text is written to the console as "object name: text".
    /// </summary>
    public class Text : Component
    {
        string shown;

        public string text
        {
            get => shown;
            set
            {
                shown = value;
                Console.WriteLine($"{name}: {value}");
            }
        }
    }

    public class Image : Component
    {
        Sprite shown;
        public Color color = new Color(1, 1, 1, 1);

        public Sprite sprite
        {
            get => shown;
            set
            {
                shown = value;
                Console.WriteLine($"{name}: {value?.name}");
            }
        }

        public RectTransform rectTransform => (RectTransform)transform;
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Component
    {
        public long frame;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
