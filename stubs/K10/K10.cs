// Stand-in for K10 utilities (global namespace): Semaphore, EventSlot, value states, FileAdapter, ReadOnlyAttribute.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>An event with no argument: Register handlers, Trigger calls them in order.</summary>
public class EventSlot
{
    private readonly List<Action> _listeners = new List<Action>();

    public void Register(Action listener)
    {
        if (listener != null)
        {
            _listeners.Add(listener);
        }
    }

    public bool Unregister(Action listener)
    {
        return _listeners.Remove(listener);
    }

    public void Clear()
    {
        _listeners.Clear();
    }

    public void Trigger()
    {
        foreach (Action a in _listeners.ToArray())
        {
            a();
        }
    }
}

/// <summary>An event with one argument.</summary>
public class EventSlot<T>
{
    private readonly List<Action<T>> _listeners = new List<Action<T>>();

    public void Register(Action<T> listener)
    {
        if (listener != null)
        {
            _listeners.Add(listener);
        }
    }

    public bool Unregister(Action<T> listener)
    {
        return _listeners.Remove(listener);
    }

    public void Clear()
    {
        _listeners.Clear();
    }

    public void Trigger(T value)
    {
        foreach (Action<T> a in _listeners.ToArray())
        {
            a(value);
        }
    }
}

/// <summary>
/// Free while no one blocks it. Each key holds a count: Block adds one, Release takes one (the key goes at 0).
/// OnBlock/OnFalseState fire on free->blocked, OnRelease/OnTrueState on blocked->free.
/// </summary>
public class Semaphore
{
    private readonly Dictionary<object, int> _blocks = new Dictionary<object, int>();

    public EventSlot OnBlock { get; } = new EventSlot();
    public EventSlot OnRelease { get; } = new EventSlot();
    public EventSlot OnTrueState { get; } = new EventSlot();
    public EventSlot OnFalseState { get; } = new EventSlot();

    public bool Free => _blocks.Count == 0;

    public void Block(object key)
    {
        if (key == null)
        {
            return;
        }
        bool wasFree = Free;
        _blocks.TryGetValue(key, out int count);
        _blocks[key] = count + 1;
        if (wasFree)
        {
            FireBlocked();
        }
    }

    /// <summary>Adds the key once; blocking again with the same key changes nothing.</summary>
    public void BlockButDoNotIncrease(object key)
    {
        if (key == null || _blocks.ContainsKey(key))
        {
            return;
        }
        Block(key);
    }

    public void Release(object key)
    {
        if (key == null || !_blocks.TryGetValue(key, out int count))
        {
            return;
        }
        if (count > 1)
        {
            _blocks[key] = count - 1;
            return;
        }
        _blocks.Remove(key);
        if (Free)
        {
            OnRelease.Trigger();
            OnTrueState.Trigger();
        }
    }

    private void FireBlocked()
    {
        OnBlock.Trigger();
        OnFalseState.Trigger();
    }

    public override string ToString()
    {
        return Free ? "Semaphore(free)" : "Semaphore(" + string.Join(", ", _blocks) + ")";
    }
}

/// <summary>A value that tells OnChange when it changes.</summary>
public class ValueState<T>
{
    private T _value;

    public EventSlot<T> OnChange { get; } = new EventSlot<T>();

    public ValueState(T initial = default)
    {
        _value = initial;
    }

    public T Value
    {
        get => _value;
        set
        {
            if (EqualityComparer<T>.Default.Equals(_value, value))
            {
                return;
            }
            _value = value;
            OnChange.Trigger(value);
        }
    }

    public override string ToString()
    {
        return _value?.ToString();
    }
}

public class BoolState : ValueState<bool>
{
    public BoolState(bool initial = false) : base(initial)
    {
    }

    public void SetTrue()
    {
        Value = true;
    }

    public void SetFalse()
    {
        Value = false;
    }
}

public class IntState : ValueState<int>
{
    public IntState(int initial = 0) : base(initial)
    {
    }
}

/// <summary>Whole-file text IO in UTF-8.</summary>
public static class FileAdapter
{
    public static void SaveHasUTF8(string path, string text)
    {
        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir))
        {
            Directory.CreateDirectory(dir);
        }
        File.WriteAllText(path, text ?? string.Empty, new UTF8Encoding(false));
    }

    /// <summary>The file's text, or null when there is no such file.</summary>
    public static string ReadHasUTF8(string path)
    {
        return File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : null;
    }

    public static bool Exists(string path)
    {
        return File.Exists(path);
    }
}

/// <summary>Shows a field greyed out in the inspector.</summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class ReadOnlyAttribute : UnityEngine.PropertyAttribute
{
}
