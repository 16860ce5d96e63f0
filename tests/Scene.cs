using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: resets the engine stand-in and builds scene objects as a scene file would.
/// </summary>
public abstract class Scene
{
    protected Scene()
    {
        Host.Reset();
    }

    protected static GameObject Make(string name, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (tag != null) go.tag = tag;
        return go;
    }

    protected static T Add<T>(string name, params (string field, object value)[] fields) where T : Component =>
        With(Make(name).AddComponent<T>(), fields);

    protected static T With<T>(T component, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) Host.Set(component, field, value);
        return component;
    }

    /// <summary>A UnityEvent wired to a counter, as a scene wires an event to a method.</summary>
    protected static UnityEvent Counter(Action onInvoke)
    {
        var e = new UnityEvent();
        e.AddListener(() => onInvoke());
        return e;
    }

    protected static PointerEventData Pointer(float x, float y) => new PointerEventData(EventSystem.current) { position = new Vector2(x, y) };

    protected static void Click(Vector2 at)
    {
        Host.MouseDown(at);
        Host.Frame();
        Host.MouseUp(at);
        Host.Frame();
    }

    protected static string State(Animator animator, params string[] names) => Array.Find(names, n => animator.GetCurrentAnimatorStateInfo(0).IsName(n));
}
