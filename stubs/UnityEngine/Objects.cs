// Stand-in for the Unity engine (it can't run here): the objects and components the scripts use.
// Nothing is drawn or heard; Engine runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null and converts to false, as the engine's objects do.
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a is null || b is null ? !(a ?? b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a GameObject can be destroyed here: passing a component throws an
        /// InvalidCastException, where Unity removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => ((GameObject)obj).dying = true;

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();
        internal bool dying, kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        // Awake waits for the next frame, so the host can set the fields first, as a scene load does.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour) { Engine.unawoken.Add(behaviour); }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) => activeSelf = value;

        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.activeSelf && g.name == name);

        public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.activeSelf && g.tag == tag);

        /// <summary>
        /// A method that no script on the object has is skipped silently here, where Unity's
        /// SendMessage logs an error by default.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    // No hierarchy: localPosition is kept apart from position.
    public class Transform : Component
    {
        public Vector3 position, localPosition;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        public void StartCoroutine(string methodName) => Engine.StartCoroutine(this, methodName);
    }

    public class ScriptableObject : Object
    {
    }

    public class AudioClip : Object
    {
    }

    // Records what Play and PlayOneShot played, so the host can show the sounds.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, isPlaying;
        public float volume = 1f, pitch = 1f;
        public readonly List<(AudioClip clip, float volume, float pitch)> played = new List<(AudioClip, float, float)>();

        public void Play()
        {
            isPlaying = true;
            played.Add((clip, volume, pitch));
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip, float volumeScale) => played.Add((clip, volumeScale, pitch));
    }

    public class Animator : Behaviour
    {
        public string state;
        public readonly List<string> triggers = new List<string>();

        public void Play(string stateName) => state = stateName;

        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class SpriteRenderer : Component
    {
        public bool flipX;
    }

    public class SerializeField : Attribute { }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class CreateAssetMenuAttribute : Attribute { public string menuName; }
    public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}
