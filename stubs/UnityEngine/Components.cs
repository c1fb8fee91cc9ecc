// Stand-in for Unity's built-in components and small engine types (Camera, Light, AudioSource,
// AudioClip, Animation, colliders, CharacterController, Rigidbody, attributes,
// RectTransformUtility, the Android bridge): the members the game, its host and its tests call.
// It is not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Looks straight down: screen point (x, y) is world point (x, z).</summary>
    public class Camera : Behaviour
    {
        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, 1000, position.y), Vector3.down);
    }

    public class Light : Behaviour
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Plays from Play until Stop, Pause or the clip's end; the host prints what was started.</summary>
    public class AudioSource : Behaviour
    {
        public static readonly List<AudioClip> played = new List<AudioClip>();
        public AudioClip clip;
        public bool loop;
        float startedAt = -1;

        public bool isPlaying => startedAt >= 0 && (loop || clip == null || Time.realtimeSinceStartup - startedAt < clip.length);

        public void Play()
        {
            startedAt = Time.realtimeSinceStartup;
            played.Add(clip);
        }

        public void Stop() => startedAt = -1;

        public void Pause() => startedAt = -1;
    }

    public class AnimationState
    {
        public string name;
        public float time;
    }

    /// <summary>Named clips with lengths, in the order added; one clip plays at a time.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        [SerializeField] List<string> names = new List<string>();
        [SerializeField] List<float> lengths = new List<float>();
        string playing;
        internal float time;

        public void AddClip(string name, float length)
        {
            names.Add(name);
            lengths.Add(length);
        }

        /// <summary>Starts the clip at time 0 unless it is the one playing now.</summary>
        public void Play(string name)
        {
            if (!IsPlaying(name))
            {
                playing = name;
                time = 0;
            }
        }

        public bool IsPlaying(string name) => name != null && name == playing && time < lengths[names.IndexOf(name)];

        public AnimationState this[string name] => new AnimationState { name = name, time = name == playing ? time : 0 };

        public IEnumerator GetEnumerator() => names.Select(n => this[n]).GetEnumerator();
    }

    /// <summary>A box: center is its offset from the object, size its extent.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center, size;

        internal virtual Vector3 Size => size;
    }

    public class BoxCollider : Collider
    {
    }

    public class CapsuleCollider : Collider
    {
    }

    /// <summary>Move adds the motion; it stands on whatever height it was put at.</summary>
    public class CharacterController : Collider
    {
        public float radius, height;

        internal override Vector3 Size => new Vector3(radius * 2, height, radius * 2);
        public bool isGrounded => true;

        public void Move(Vector3 motion) => transform.position += motion;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        internal HashSet<Collider> inside = new HashSet<Collider>();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = new Vector2(screenPoint.x - rect.position.x, screenPoint.y - rect.position.y);
            return true;
        }
    }

    /// <summary>A device with none of the promoted apps installed: no package has a launch intent.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public T Call<T>(string methodName, params object[] args)
        {
            return methodName == "getLaunchIntentForPackage" ? default : (T)(object)new AndroidJavaObject();
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject();

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
