// Stand-in for the Unity engine, not the engine: objects, components, colliders as plain boxes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    public string name;

    // Clones the object and its components, all but its Transform, into the scene, active.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        GameObject copy = new GameObject(original.name + "(Clone)", false, true) { tag = original.tag, layer = original.layer };
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        copy.transform.parent = parent;
        foreach (Component component in original.components.Skip(1))
        {
            Component clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        copy.SetActive(true);
        return copy;
    }

    // The object leaves the scene at the end of the frame.
    public static void Destroy(Object obj) => Host.destroyed.Add(obj as GameObject);

    public static T FindObjectOfType<T>() => Host.Components().OfType<T>().FirstOrDefault();
}

/// <summary>
/// A named, tagged object holding components, first its Transform; prefabs are inactive and out of
/// the scene.
/// </summary>
public sealed class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    internal readonly List<Component> components = new List<Component>();

    public bool activeSelf { get; private set; }
    public Transform transform { get; }

    public GameObject(string name = "GameObject") : this(name, true, true)
    {
    }

    internal GameObject(string name, bool active, bool inScene)
    {
        this.name = name;
        activeSelf = active;
        transform = AddComponent<Transform>();
        if (inScene)
        {
            Host.objects.Add(this);
        }
    }

    // Serialized arrays that nothing set start empty, as the scene loader leaves them.
    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        foreach (var field in typeof(T).GetFields(Host.Members).Where(f => f.FieldType.IsArray && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))))
        {
            field.SetValue(component, field.GetValue(component) ?? Array.CreateInstance(field.FieldType.GetElementType(), 0));
        }
        components.Add(component);
        if (activeSelf)
        {
            Host.Enable(component);
        }
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SetActive(bool value)
    {
        if (value != activeSelf)
        {
            activeSelf = value;
            foreach (Component component in components.ToArray())
            {
                if (value)
                {
                    Host.Enable(component);
                }
                else
                {
                    Host.Send(component, "OnDisable");
                }
            }
        }
    }

    public static GameObject FindGameObjectWithTag(string tag) => Host.Active().FirstOrDefault(o => o.tag == tag);

    public static GameObject Find(string name) => Host.Active().FirstOrDefault(o => o.name == name);
}

public class Component : Object
{
    internal bool awoken;
    internal bool started;

    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

/// <summary>
/// Base of the game's scripts; the frame loop sends them its messages by name.
/// </summary>
public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine) => Host.Resume(this, routine);
}

/// <summary>
/// Position and rotation in world space; the parent is kept as a reference only.
/// </summary>
public class Transform : Component
{
    public Vector3 position { get; set; }
    public Quaternion rotation { get; set; } = Quaternion.identity;
    public Transform parent { get; set; }

    public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
}

public class Camera : Component
{
    public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
}

public class Light : Component
{
    public float colorTemperature { get; set; } = 6570;
}

public class Rigidbody : Component
{
    public Vector3 velocity { get; set; }
}

public class ParticleSystem : Component
{
    public void Play()
    {
    }
}

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
}

public class SerializeField : Attribute
{
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header)
    {
    }
}

// The editor's renderer is not rebuilt, so nothing is drawn.
public static class Gizmos
{
    public static Color color { get; set; }

    public static void DrawSphere(Vector3 center, float radius)
    {
    }

    public static void DrawWireSphere(Vector3 center, float radius)
    {
    }

    public static void DrawWireCube(Vector3 center, Vector3 size)
    {
    }
}

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public class Collider : Component
{
}

// An axis-aligned box of the given size, centred on its transform's position.
public class BoxCollider : Collider
{
    public Vector3 size = Vector3.one;
}

public static class Physics
{
    public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) => Query(layerMask, position, Vector3.zero, radius);

    // The box is taken as axis-aligned, as the scripts only ask with no rotation.
    public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) => Query(layerMask, center, halfExtents, 0);

    // The active colliders on the mask's layers whose box, grown by halfExtents, is radius or nearer.
    static Collider[] Query(int layerMask, Vector3 point, Vector3 halfExtents, float radius)
    {
        return Host.Active().Where(o => (layerMask & 1 << o.layer) != 0).SelectMany(o => o.components).OfType<BoxCollider>()
            .Where(box => Outside(box.transform.position - point, halfExtents + box.size * 0.5f).magnitude <= radius).ToArray<Collider>();
    }

    static Vector3 Outside(Vector3 gap, Vector3 reach)
    {
        return new Vector3(MathF.Max(MathF.Abs(gap.x) - reach.x, 0), MathF.Max(MathF.Abs(gap.y) - reach.y, 0), MathF.Max(MathF.Abs(gap.z) - reach.z, 0));
    }
}
