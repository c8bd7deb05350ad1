/*
 * Small helpers: an integer minimum, a path under the program's base directory, an "r,g,b[,a]"
 * color parser, an invariant-culture float formatter, a depth-first child search on transforms,
 * and a lazily loaded key-to-text table. Localization reads its file once, on the first Get, and
 * answers every later call from that cache.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Utils
{
    public static int FastMin(int _a, int _b)
    {
        // On a tie it returns _b, which equals _a.
        return _a < _b ? _a : _b;
    }

    // A folder under the program's folder.
    public static string GetGameDir(string _folder)
    {
        return Path.Combine(AppContext.BaseDirectory, _folder);
    }

    // "r,g,b,a" (a may be left out) as bytes.
    public static Color32 ParseColor32(string _s)
    {
        string[] parts = _s.Split(',');
        // "10, 20, 30" gives (10, 20, 30, 255). Fewer than three parts throws
        // IndexOutOfRangeException, a value outside 0–255 throws OverflowException, and parts past
        // the fourth are ignored.
        byte a = parts.Length > 3 ? byte.Parse(parts[3].Trim(), CultureInfo.InvariantCulture) : byte.MaxValue;
        return new Color32(byte.Parse(parts[0].Trim(), CultureInfo.InvariantCulture), byte.Parse(parts[1].Trim(), CultureInfo.InvariantCulture), byte.Parse(parts[2].Trim(), CultureInfo.InvariantCulture), a);
    }
}

public static class StringExtensions
{
    public static string ToCultureInvariantString(this float _value)
    {
        return _value.ToString(CultureInfo.InvariantCulture);
    }
}

public static class TransformExtensions
{
    // A child at any depth by name; with _onlyActive, active ones only.
    public static Transform FindInChilds(this Transform _t, string _name, bool _onlyActive = false)
    {
        // Depth-first in child order: each child is compared before its descendants, and the first
        // match wins. _t itself is never compared.
        foreach (Transform child in _t)
        {
            // Skipping an inactive child also skips its whole subtree.
            if (_onlyActive && !child.gameObject.activeSelf)
            {
                continue;
            }
            if (child.name == _name)
            {
                return child;
            }
            Transform found = child.FindInChilds(_name, _onlyActive);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}

public static class Localization
{
    private static System.Collections.Generic.Dictionary<string, string> texts;

    // The text of a key from Data/Config/Localization.txt (key,text a line); an unknown key gives the key back.
    public static string Get(string _key, string _languageName)
    {
        if (Localization.texts == null)
        {
            // The cache is assigned before the file is read, so if reading throws, later calls
            // find an empty cache and return each key unchanged.
            Localization.texts = new System.Collections.Generic.Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(Path.Combine(Utils.GetGameDir("Data/Config"), "Localization.txt")))
            {
                // The split is at the first comma, so the text itself may contain commas. Lines
                // with no comma or a leading comma are skipped, and a repeated key keeps its last
                // text.
                int comma = line.IndexOf(',');
                if (comma > 0)
                {
                    Localization.texts[line.Substring(0, comma)] = line.Substring(comma + 1);
                }
            }
        }
        string text;
        // A null key returns null.
        return _key != null && Localization.texts.TryGetValue(_key, out text) ? text : _key;
    }
}
