using System;
using System.Reflection;
using UnityEngine;

public class Utils
{
    /// <summary>
    /// Adds a component of original's type to destination and copies original's public fields, and
    /// the writable properties declared by its type and its bases below Behaviour (so not name, tag
    /// or enabled).
    /// </summary>
    public static T CopyComponent<T>(T original, GameObject destination) where T : Component
    {
        Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            field.SetValue(copy, field.GetValue(original));
        }
        for (Type t = type; t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
        {
            foreach (PropertyInfo property in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (property.CanRead && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0)
                    property.SetValue(copy, property.GetValue(original, null), null);
            }
        }
        return copy as T;
    }
}
