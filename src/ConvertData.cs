/*
 * Turns any serializable object into bytes or a Base64 string with BinaryFormatter, and turns them
 * back into an object. SaveData pairs with LoadData, and GetByteData pairs with LoadByteData.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class ConvertData
{
    /// <summary>
    /// Base64 lets the binary result be stored or sent as plain text.
    /// </summary>
    public static string SaveData(object data)
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();

        bf.Serialize(ms, data);

        return Convert.ToBase64String(ms.GetBuffer());

    }

    public static byte[] GetByteData(object data)
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();


        bf.Serialize(ms, data);

        return ms.GetBuffer();
    }

    /// <summary>
    /// Expects a string made by SaveData; Convert.FromBase64String throws FormatException on text
    /// that is not Base64.
    /// </summary>
    public static object LoadData(string data)
    {
        BinaryFormatter bf = new BinaryFormatter();

        MemoryStream ms = new MemoryStream(Convert.FromBase64String(data));
        object obj = bf.Deserialize(ms);

        return obj;

    }

    public static object LoadByteData(byte[] data)
    {
        BinaryFormatter bf = new BinaryFormatter();

        MemoryStream ms = new MemoryStream(data);
        object obj = bf.Deserialize(ms);

        return obj;
    }
}
