using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Extension methods used across the game: null-safe delegate calls, delayed and guarded
/// coroutines, tolerant list/array/dictionary access, reflection and localisation shortcuts.
/// </summary>
public static class Helpers
{
    public static void Execute(this Action action)
    {
        if (action != null) action();
    }

    public static void Execute<T>(this Action<T> action, T arg)
    {
        if (action != null) action(arg);
    }

    public static void Execute<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
    {
        if (action != null) action(arg1, arg2);
    }

    public static void Execute<T1, T2, T3>(this Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
    {
        if (action != null) action(arg1, arg2, arg3);
    }

    /// <summary>
    /// Runs action after the given seconds on the behaviour's coroutines (stopped with it).
    /// </summary>
    public static Coroutine CallTimeout(this MonoBehaviour behaviour, Action action, float seconds)
    {
        return behaviour.StartCoroutine(Timeout(action, seconds));
    }

    static IEnumerator Timeout(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action.Execute();
    }

    /// <summary>
    /// Starts the coroutine only when the behaviour exists and its object is active; otherwise
    /// returns null instead of failing.
    /// </summary>
    public static Coroutine StartCoroutineSafe(this MonoBehaviour behaviour, IEnumerator routine)
    {
        if (behaviour == null || routine == null || !behaviour.gameObject.activeInHierarchy)
            return null;
        return behaviour.StartCoroutine(routine);
    }

    /// <summary>
    /// Stops the coroutine if it runs and clears the reference.
    /// </summary>
    public static void StopCoroutine(this MonoBehaviour behaviour, ref Coroutine routine)
    {
        if (routine != null && behaviour != null)
            behaviour.StopCoroutine(routine);
        routine = null;
    }

    /// <summary>
    /// The element at index, or default when the list is null or the index is out of range.
    /// </summary>
    public static T Get<T>(this IList<T> list, int index)
    {
        return list.IsInRange(index) ? list[index] : default(T);
    }

    public static bool IsInRange<T>(this IList<T> list, int index)
    {
        return list != null && index >= 0 && index < list.Count;
    }

    /// <summary>
    /// The element at index clamped to the list, or default when the list is empty.
    /// </summary>
    public static T GetClamped<T>(this IList<T> list, int index)
    {
        if (list == null || list.Count == 0)
            return default(T);
        return list[Mathf.Clamp(index, 0, list.Count - 1)];
    }

    /// <summary>
    /// The first element, or default when the list is null or empty.
    /// </summary>
    public static T First<T>(this IList<T> list)
    {
        return list != null && list.Count > 0 ? list[0] : default(T);
    }

    /// <summary>
    /// The last element, or default when the list is null or empty.
    /// </summary>
    public static T Last<T>(this IList<T> list)
    {
        return list != null && list.Count > 0 ? list[list.Count - 1] : default(T);
    }

    /// <summary>
    /// A random element (UnityEngine.Random, or the given generator), default when empty.
    /// </summary>
    public static T GetRandom<T>(this IList<T> list, System.Random random = null)
    {
        if (list == null || list.Count == 0)
            return default(T);
        var index = random != null ? random.Next(list.Count) : UnityEngine.Random.Range(0, list.Count);
        return list[index];
    }

    public static int IndexOf<T>(this T[] array, T value)
    {
        return array == null ? -1 : Array.IndexOf(array, value);
    }

    public static bool Contains<T>(this T[] array, T value)
    {
        return array.IndexOf(value) >= 0;
    }

    public static bool Contains<T>(this IEnumerable<T> list, Func<T, bool> match)
    {
        if (list == null)
            return false;
        foreach (var item in list)
        {
            if (match(item))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Puts newValue in place of every element equal to oldValue.
    /// </summary>
    public static void Replace<T>(this T[] array, T oldValue, T newValue)
    {
        if (array == null)
            return;
        var comparer = EqualityComparer<T>.Default;
        for (var i = 0; i < array.Length; i++)
        {
            if (comparer.Equals(array[i], oldValue))
                array[i] = newValue;
        }
    }

    /// <summary>
    /// Adds the value unless the list holds it already; true when added.
    /// </summary>
    public static bool AddOnce<T>(this List<T> list, T value)
    {
        if (list.Contains(value))
            return false;
        list.Add(value);
        return true;
    }

    public static int CountSafe(this ICollection collection)
    {
        return collection == null ? 0 : collection.Count;
    }

    public static List<T> ToList<T>(this T[] array)
    {
        return array == null ? new List<T>() : new List<T>(array);
    }

    /// <summary>
    /// Sets the value under key, adding the key when missing.
    /// </summary>
    public static void Replace<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        dictionary[key] = value;
    }

    public static TValue GetOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue def = default(TValue))
    {
        TValue value;
        if (dictionary == null || key == null || !dictionary.TryGetValue(key, out value))
            return def;
        return value;
    }

    /// <summary>
    /// The value under key; a new one is added first when the key is missing.
    /// </summary>
    public static TValue GetOrNew<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key) where TValue : new()
    {
        TValue value;
        if (!dictionary.TryGetValue(key, out value))
        {
            value = new TValue();
            dictionary.Add(key, value);
        }
        return value;
    }

    /// <summary>
    /// The object nearest to the main camera (the first one when there is no camera), or null.
    /// </summary>
    public static GameObject FindNearest(this List<GameObject> objects)
    {
        if (objects == null || objects.Count == 0)
            return null;
        var camera = Camera.main;
        if (camera == null)
            return objects[0];

        var origin = camera.transform.position;
        GameObject best = null;
        var bestDistance = float.MaxValue;
        foreach (var obj in objects)
        {
            if (obj == null)
                continue;
            var distance = (obj.transform.position - origin).sqrMagnitude;
            if (distance < bestDistance)
            {
                bestDistance = distance;
                best = obj;
            }
        }
        return best;
    }

    /// <summary>
    /// True when any bit of mask is set in result.
    /// </summary>
    public static bool CheckFlag(this EntityData.CanBuyResult result, EntityData.CanBuyResult mask)
    {
        return (result & mask) != 0;
    }

    /// <summary>
    /// The value of a static field (constants included) declared on the type or, failing that, on
    /// its nearest base type; default when there is none.
    /// </summary>
    public static T GetStaticFieldValue<T>(this Type type, string fieldName, BindingFlags flags)
    {
        for (var t = type; t != null; t = t.BaseType)
        {
            var field = t.GetField(fieldName, (flags | BindingFlags.DeclaredOnly | BindingFlags.Static) & ~BindingFlags.Instance);
            if (field != null)
                return (T)field.GetValue(null);
        }
        return default(T);
    }

    /// <summary>
    /// The text of a localisation key in the current language.
    /// </summary>
    public static string Localize(this string key)
    {
        return Language.Get(key);
    }

    /// <summary>
    /// The localised text with its first letter upper-cased.
    /// </summary>
    public static string CapitalLocalize(this string key)
    {
        var text = Language.Get(key);
        if (string.IsNullOrEmpty(text))
            return text;
        return char.ToUpper(text[0]) + text.Substring(1);
    }
}
