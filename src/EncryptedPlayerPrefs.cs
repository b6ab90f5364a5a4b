using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs with hidden names and sealed values, under a key made from keys (set by
/// GameManager.Awake): a stored name is a keyed hash of the name, and a stored value is the text
/// encrypted with AES under a fresh IV and sealed with a keyed hash, so a value edited by hand or
/// saved under other keys reads as missing.
/// </summary>
public static class EncryptedPlayerPrefs
{
    public static string[] keys;

    private const int _ivSize = 16;
    private const int _macSize = 32;

    // The key is made again when GameManager.Awake hands over a new keys array; it fills the
    // array before any read or write.
    private static string[] _keysUsed;
    private static byte[] _key;

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(StoredName(key));
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(StoredName(key));
        PlayerPrefs.Save();
    }

    public static int GetInt(string key)
    {
        string text = Read(key);
        return text == null ? 0 : int.Parse(text, CultureInfo.InvariantCulture);
    }

    public static void SetInt(string key, int value)
    {
        Write(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static string GetString(string key)
    {
        return Read(key) ?? string.Empty;
    }

    public static void SetString(string key, string value)
    {
        Write(key, value);
    }

    private static string Read(string key)
    {
        string name = StoredName(key);
        if (!PlayerPrefs.HasKey(name))
        {
            return null;
        }
        string text = Decrypt(PlayerPrefs.GetString(name));
        if (text == null)
        {
            Debug.LogWarning("EncryptedPlayerPrefs: the value of " + key + " cannot be read with these keys");
        }
        return text;
    }

    private static void Write(string key, string text)
    {
        PlayerPrefs.SetString(StoredName(key), Encrypt(text));
        PlayerPrefs.Save();
    }

    private static string StoredName(string key)
    {
        return Convert.ToHexString(HMACSHA256.HashData(Key(), Encoding.UTF8.GetBytes(key)));
    }

    // Stored form: base64 of IV, cipher text, then the keyed hash of both.
    private static string Encrypt(string text)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Key();
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
            int length = _ivSize + cipher.Length;
            byte[] data = new byte[length + _macSize];
            aes.IV.CopyTo(data, 0);
            cipher.CopyTo(data, _ivSize);
            HMACSHA256.HashData(_key, data.AsSpan(0, length), data.AsSpan(length));
            return Convert.ToBase64String(data);
        }
    }

    // Null when the text is not base64, too short, or its seal does not match these keys.
    private static string Decrypt(string stored)
    {
        byte[] data;
        try
        {
            data = Convert.FromBase64String(stored);
        }
        catch (FormatException)
        {
            return null;
        }

        int length = data.Length - _macSize;
        if (length <= _ivSize || !HMACSHA256.HashData(Key(), data.AsSpan(0, length)).AsSpan().SequenceEqual(data.AsSpan(length)))
        {
            return null;
        }

        using (Aes aes = Aes.Create())
        {
            aes.Key = _key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(_ivSize, length - _ivSize), data.AsSpan(0, _ivSize)));
        }
    }

    private static byte[] Key()
    {
        if (_keysUsed != keys)
        {
            _key = SHA256.HashData(Encoding.UTF8.GetBytes(string.Join("\n", keys)));
            _keysUsed = keys;
        }
        return _key;
    }
}
