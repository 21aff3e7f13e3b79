// Stand-in for the Unity engine's built-in components and assets that the scripts touch: audio,
// animator, 2D physics boxes, renderers, materials, textures and text meshes. None of them draws or
// plays anything; they keep what they are asked.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    // Music plays in real time; a delayed Play counts as playing from the moment it is asked.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake;
        public readonly List<string> Played = new List<string>();
        private bool _playing;
        private float _startedAt;
        private float _offset;

        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        public bool isPlaying { get { return _playing; } }

        public float time
        {
            get { return _playing ? _offset + Time.realtimeSinceStartup - _startedAt : _offset; }
            set
            {
                _offset = value;
                _startedAt = Time.realtimeSinceStartup;
            }
        }

        public void Play()
        {
            PlayDelayed(0);
        }

        public void PlayDelayed(float delay)
        {
            _playing = true;
            _offset = -delay;
            _startedAt = Time.realtimeSinceStartup;
            Played.Add(clip.name);
        }

        public void Stop()
        {
            _playing = false;
            _offset = 0;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1)
        {
            Played.Add(oneShot.name);
        }
    }

    public class Animator : Behaviour
    {
        public readonly List<int> Triggers = new List<int>();

        /// <summary>
        /// Uses string.GetHashCode, not Unity's hash, so ids differ from the engine's and, on .NET
        /// Core, from one run to the next; compare them only within a run.
        /// </summary>
        public static int StringToHash(string name)
        {
            return name.GetHashCode();
        }

        public void SetTrigger(int id)
        {
            Triggers.Add(id);
        }
    }

    public class Collider2D : Component
    {
        private static int _count;
        internal readonly int Id = ++_count;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 position { get { return transform.position; } }
    }

    public class Renderer : Component
    {
        public Bounds bounds;
    }

    public class MeshRenderer : Renderer
    {
        public Material sharedMaterial;
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public enum FilterMode
    {
        Point,
        Bilinear
    }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public enum TextureFormat
    {
        RGB24
    }

    // Blank: there is no screen to read.
    public class Texture2D : Texture
    {
        public readonly int width;
        public readonly int height;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
        }

        public void Apply()
        {
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }
}
