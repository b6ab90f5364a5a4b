/*
 * Unboxes an enum value to int; enums with another underlying type throw.
 */
using System;
using UnityEngine;

public static class EnumExtention
{
    public static int ToInt32(this Enum value)
    {
        return (int)(object)value;
    }
}
