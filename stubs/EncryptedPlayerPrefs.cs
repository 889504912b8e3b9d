// Stand-in for the EncryptedPlayerPrefs asset, not the asset itself: a small working replacement
// that keeps each value in prefs.txt in the working folder, so that it survives a restart. Each line
// is signed with the keys, and a line whose signature does not match is not read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

public static class EncryptedPlayerPrefs
{
    public static string[] keys;
    const string file = "prefs.txt";

    public static bool HasKey(string key)
    {
        return Read().ContainsKey(key);
    }

    public static string GetString(string key)
    {
        string value;
        return Read().TryGetValue(key, out value) ? value : "";
    }

    public static float GetFloat(string key)
    {
        string value = GetString(key);
        return value == "" ? 0f : float.Parse(value);
    }

    public static void SetString(string key, string value)
    {
        Dictionary<string, string> values = Read();
        values[key] = value;
        File.WriteAllLines(file, values.Select(v => v.Key + "\t" + v.Value + "\t" + Sign(v.Key, v.Value)));
    }

    public static void SetFloat(string key, float value)
    {
        SetString(key, value.ToString());
    }

    static Dictionary<string, string> Read()
    {
        var values = new Dictionary<string, string>();
        if (!File.Exists(file))
            return values;
        foreach (string[] line in File.ReadAllLines(file).Select(l => l.Split('\t')))
            if (line.Length == 3 && line[2] == Sign(line[0], line[1]))
                values[line[0]] = line[1];
        return values;
    }

    static string Sign(string key, string value)
    {
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(keys[0] + key + "\t" + value + keys[1])));
    }
}
