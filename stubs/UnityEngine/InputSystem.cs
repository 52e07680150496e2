// Stand-in for the Unity engine's Input System, not the Input System.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem;

/// <summary>
/// An action bound to one control; while enabled it reads and reports that control.
/// </summary>
public class InputAction
{
    internal readonly string binding;

    public InputAction(string name = null, string binding = null) => this.binding = binding;

    public event Action<CallbackContext> started;
    public event Action<CallbackContext> performed;
    public event Action<CallbackContext> canceled;

    public TValue ReadValue<TValue>() where TValue : struct => VirtualDevice.actions.Contains(this) && VirtualDevice.values.TryGetValue(binding, out object value) ? (TValue)value : default;

    public void Enable()
    {
        Disable();
        VirtualDevice.actions.Add(this);
    }

    public void Disable() => VirtualDevice.actions.Remove(this);

    // Started and performed when the control leaves zero, performed while it changes, canceled at zero.
    internal void Changed(bool wasZero, bool isZero)
    {
        var context = new CallbackContext(this);
        if (wasZero)
        {
            started?.Invoke(context);
        }
        (isZero ? canceled : performed)?.Invoke(context);
    }

    public struct CallbackContext
    {
        readonly InputAction action;

        internal CallbackContext(InputAction action) => this.action = action;

        public TValue ReadValue<TValue>() where TValue : struct => action.ReadValue<TValue>();
    }
}

/// <summary>
/// The host's input device: setting a control by its binding path fires the actions bound to it.
/// </summary>
public static class VirtualDevice
{
    internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
    internal static readonly List<InputAction> actions = new List<InputAction>();

    public static void Set(string path, object value)
    {
        values.TryGetValue(path, out object before);
        values[path] = value;
        bool wasZero = IsZero(before), isZero = IsZero(value);
        foreach (InputAction action in actions.Where(a => a.binding == path && !(wasZero && isZero)).ToArray())
        {
            action.Changed(wasZero, isZero);
        }
    }

    static bool IsZero(object value) => value == null || value.Equals(0f) || value.Equals(default(Vector2));
}
