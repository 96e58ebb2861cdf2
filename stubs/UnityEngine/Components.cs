// Stand-in for Unity's built-in components and assets: camera, audio, renderers, animator, 2D
// physics bodies and colliders. Art and clips are blank named placeholders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object { }

    public class Sprite : Object { }

    public class Material : Object { }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class Camera : Behaviour
    {
        public float aspect = 9f / 16f;

        public static Camera main
        {
            // This gives the first Camera found, whatever its tag, whereas Unity's Camera.main
            // gives the first enabled camera tagged MainCamera, or null.
            get { return FindObjectsOfType<Camera>().FirstOrDefault(); }
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true, interactable = true;
    }

    /// <summary>isPlaying stays true for the clip's length (unscaled time) after each play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        float until = -1;

        public bool isPlaying
        {
            get { return Time.realtimeSinceStartup < until; }
        }

        public void Play()
        {
            Start(clip);
            if (loop) until = float.MaxValue;
        }

        public void PlayOneShot(AudioClip audioClip)
        {
            Start(audioClip);
        }

        void Start(AudioClip audioClip)
        {
            if (audioClip == null) return;
            Debug.Log("sound: " + audioClip.name);
            until = System.Math.Max(until, Time.realtimeSinceStartup + audioClip.length);
        }

        public void Stop()
        {
            until = -1;
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        public Color startColor, endColor;
        public float startWidth, endWidth;
        public Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public class Animator : Behaviour
    {
        public Dictionary<string, bool> values = new Dictionary<string, bool>();

        public void SetTrigger(string name)
        {
            // The trigger stays true until it is set again, whereas in Unity an animator
            // transition consumes a trigger and resets it.
            values[name] = true;
        }

        public void SetBool(string name, bool value)
        {
            values[name] = value;
        }
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    /// <summary>Mass 1; moves under gravity each frame. Contacts are reported by the host, not solved.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1f;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            angularVelocity += mode == ForceMode2D.Impulse ? torque : torque * Time.fixedDeltaTime;
        }

        internal void Move(float dt)
        {
            velocity.y -= 9.81f * gravityScale * dt;
            transform.position = transform.position + (Vector3)(velocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class Collision2D
    {
        public Collider2D collider;
    }
}
