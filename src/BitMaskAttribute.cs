using System;
using UnityEngine;

/// <summary>
/// Marks an enum field to be edited as a set of flags of the given enum type.
/// </summary>
public class BitMaskAttribute : PropertyAttribute
{
    public Type propType;

    public BitMaskAttribute(Type aType)
    {
        propType = aType;
    }
}
