using System;

/// <summary>
/// Enum to int conversion for any enum type, e.g. FastEnumConvert.ToInt32(INDEX_KIND.APPEAR) is 100.
/// </summary>
public static class FastEnumConvert
{
    public static int ToInt32<T>(T value) where T : struct, Enum
    {
        return Convert.ToInt32(value);
    }
}
