using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs with hidden names and sealed values. The crypto keys are derived from keys (set by
/// GameManager.Awake): a stored name is a keyed hash of the name, and a stored value is the text
/// encrypted with AES under a fresh IV and sealed with an HMAC, so a value edited by hand or saved
/// under other keys reads as missing.
/// </summary>
public static class EncryptedPlayerPrefs
{
    public static string[] keys;

    private const int _ivSize = 16;
    private const int _macSize = 32;

    // The derived keys are remade whenever keys holds other text than when they were made, as
    // the callers fill the array after assigning it.
    private static string _derivedFrom;
    private static byte[] _nameKey;
    private static byte[] _valueKey;
    private static byte[] _macKey;

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(StoredName(key));
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(StoredName(key));
        PlayerPrefs.Save();
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        string text = Read(key);
        int value;
        if (text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            return value;
        }
        return defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        Write(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static string GetString(string key, string defaultValue = "")
    {
        string text = Read(key);
        return text ?? defaultValue;
    }

    public static void SetString(string key, string value)
    {
        Write(key, value ?? string.Empty);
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
        DeriveKeys();
        using (HMACSHA256 hmac = new HMACSHA256(_nameKey))
        {
            return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(key)));
        }
    }

    // Stored form: base64 of IV, cipher text, then the HMAC of both.
    private static string Encrypt(string text)
    {
        DeriveKeys();
        using (Aes aes = Aes.Create())
        {
            aes.Key = _valueKey;
            aes.GenerateIV();
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV, PaddingMode.PKCS7);

            byte[] sealedData = new byte[_ivSize + cipher.Length + _macSize];
            Buffer.BlockCopy(aes.IV, 0, sealedData, 0, _ivSize);
            Buffer.BlockCopy(cipher, 0, sealedData, _ivSize, cipher.Length);
            byte[] mac = Mac(sealedData, _ivSize + cipher.Length);
            Buffer.BlockCopy(mac, 0, sealedData, _ivSize + cipher.Length, _macSize);
            return Convert.ToBase64String(sealedData);
        }
    }

    // Null when the text is not base64, too short, or its seal does not match these keys.
    private static string Decrypt(string stored)
    {
        DeriveKeys();
        byte[] sealedData;
        try
        {
            sealedData = Convert.FromBase64String(stored ?? string.Empty);
        }
        catch (FormatException)
        {
            return null;
        }

        int cipherLength = sealedData.Length - _ivSize - _macSize;
        if (cipherLength <= 0)
        {
            return null;
        }

        byte[] mac = Mac(sealedData, _ivSize + cipherLength);
        if (!CryptographicOperations.FixedTimeEquals(mac, new ReadOnlySpan<byte>(sealedData, _ivSize + cipherLength, _macSize)))
        {
            return null;
        }

        using (Aes aes = Aes.Create())
        {
            aes.Key = _valueKey;
            try
            {
                byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(sealedData, _ivSize, cipherLength),
                                              new ReadOnlySpan<byte>(sealedData, 0, _ivSize), PaddingMode.PKCS7);
                return Encoding.UTF8.GetString(plain);
            }
            catch (CryptographicException)
            {
                return null;
            }
        }
    }

    private static byte[] Mac(byte[] data, int length)
    {
        using (HMACSHA256 hmac = new HMACSHA256(_macKey))
        {
            return hmac.ComputeHash(data, 0, length);
        }
    }

    private static void DeriveKeys()
    {
        // Each key is written with its length first, so ("ab", "c") and ("a", "bc") differ.
        StringBuilder sb = new StringBuilder();
        if (keys != null)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                string part = keys[i] ?? string.Empty;
                sb.Append(part.Length).Append(':').Append(part).Append(';');
            }
        }
        string material = sb.ToString();
        if (_nameKey != null && material == _derivedFrom)
        {
            return;
        }

        byte[] secret = Encoding.UTF8.GetBytes(material);
        _nameKey = HKDF.DeriveKey(HashAlgorithmName.SHA256, secret, 32, null, Encoding.UTF8.GetBytes("EncryptedPlayerPrefs name"));
        _valueKey = HKDF.DeriveKey(HashAlgorithmName.SHA256, secret, 32, null, Encoding.UTF8.GetBytes("EncryptedPlayerPrefs value"));
        _macKey = HKDF.DeriveKey(HashAlgorithmName.SHA256, secret, 32, null, Encoding.UTF8.GetBytes("EncryptedPlayerPrefs seal"));
        _derivedFrom = material;
    }
}
