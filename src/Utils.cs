using System;
using System.Reflection;
using UnityEngine;

public class Utils
{
    /// <summary>
    /// Adds a component of original's type to destination and copies original's public fields.
    /// </summary>
    public static T CopyComponent<T>(T original, GameObject destination) where T : Component
    {
        Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            field.SetValue(copy, field.GetValue(original));
        }
        return copy as T;
    }
}
