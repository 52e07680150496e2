// Stand-in for the Unity engine, not the engine: the host's side, which Unity itself has not.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine;

/// <summary>
/// Holds the scene, sets serialized fields as a scene file would and runs the frames.
/// </summary>
public static class Host
{
    public const float Step = 0.02f;
    internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly HashSet<GameObject> destroyed = new HashSet<GameObject>();
    static readonly List<(MonoBehaviour owner, IEnumerator routine, double at)> coroutines = new List<(MonoBehaviour, IEnumerator, double)>();
    static double clock;

    public static void Reset()
    {
        objects.Clear();
        destroyed.Clear();
        coroutines.Clear();
        clock = Time.time = 0;
        VirtualDevice.values.Clear();
        VirtualDevice.actions.Clear();
    }

    public static GameObject Prefab(string name) => new GameObject(name, false, false);

    // Sets fields by name, private ones included, as a scene file would.
    public static T Set<T>(T component, params (string field, object value)[] values)
    {
        foreach (var (field, value) in values)
        {
            (component.GetType().GetField(field, Members) ?? throw new MissingFieldException(field)).SetValue(component, value);
        }
        return component;
    }

    public static void Run(float seconds)
    {
        for (int frame = (int)Math.Round(seconds / Step); frame > 0; frame--)
        {
            Frame(Step);
        }
    }

    // Start for new scripts, FixedUpdate, the physics step, Update, the coroutines whose wait is
    // over; then the destroyed objects leave the scene.
    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Time.time = (float)(clock += deltaTime);
        foreach (MonoBehaviour script in Scripts().Where(s => !s.started).ToArray())
        {
            script.started = true;
            Send(script, "Start");
        }
        Broadcast("FixedUpdate");
        foreach (Rigidbody body in Components().OfType<Rigidbody>())
        {
            body.transform.position += body.velocity * deltaTime;
        }
        Broadcast("Update");
        foreach (var coroutine in coroutines.Where(c => clock >= c.at).ToArray())
        {
            coroutines.Remove(coroutine);
            if (coroutine.owner.gameObject.activeSelf)
            {
                Resume(coroutine.owner, coroutine.routine);
            }
        }
        foreach (GameObject gameObject in destroyed.Where(objects.Remove).ToArray())
        {
            gameObject.SetActive(false);
        }
        destroyed.Clear();
    }

    internal static IEnumerable<GameObject> Active() => objects.Where(o => o.activeSelf);

    internal static IEnumerable<Component> Components() => Active().SelectMany(o => o.components);

    static IEnumerable<MonoBehaviour> Scripts() => Components().OfType<MonoBehaviour>();

    static void Broadcast(string message)
    {
        foreach (MonoBehaviour script in Scripts().Where(s => s.started).ToArray())
        {
            if (script.gameObject.activeSelf)
            {
                Send(script, message);
            }
        }
    }

    internal static void Resume(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            coroutines.Add((owner, routine, clock + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }
    }

    internal static void Enable(Component component)
    {
        if (!component.awoken)
        {
            component.awoken = true;
            Send(component, "Awake");
        }
        Send(component, "OnEnable");
    }

    // Calls the message by name, as Unity does, whether it is public or private.
    internal static void Send(Component component, string message)
    {
        component.GetType().GetMethod(message, Members, Type.EmptyTypes)?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
    }
}
