namespace SimpleJSON
{
    /// <summary>
    /// The byte that opens each node in Serialize's binary form.
    /// </summary>
    public enum JSONBinaryTag : byte
    {
        Array = 1,
        Class = 2,
        Value = 3,
    }
}
