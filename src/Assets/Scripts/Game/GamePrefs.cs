/*
 * Keeps one boxed value for each game pref in a lazily created singleton, seeded from the defaults
 * table. A pref's type is fixed by its default: typed getters convert the stored value with
 * Convert under the invariant culture, and every setter goes through SetValue, which converts into
 * the default's type, ignores equal values and notifies listeners. Save writes the persistent
 * prefs to PlayerPrefs as invariant strings keyed by enum name, and Load reads those strings back
 * through SetValue, so listeners hear loaded changes too.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Member names are load-bearing: they serve as PlayerPrefs keys, the "Options" prefix decides
/// persistence and reset groups, and option controls are matched to prefs by name, so renaming a
/// member orphans its saved value.
/// </summary>
public enum EnumGamePrefs
{
    GameMode,
    ServerPassword,
    OptionsPlayerModelTexture,
    OptionsOverallAudioVolumeLevel,
    OptionsAmbientVolumeLevel,
    OptionsMusicVolumeLevel,
    OptionsMicVolumeLevel,
    OptionsVoiceVolumeLevel,
    OptionsVoiceChatEnabled,
    OptionsViewDistance,
    OptionsFieldOfView,
    OptionsLODDistance,
    OptionsBackgroundGlobalOpacity,
    OptionsForegroundGlobalOpacity,
    OptionsHudOpacity,
    OptionsHudSize,
    OptionsGamma,
    OptionsWaterParticleLimiter,
    OptionsVsync,
    OptionsAA,
    OptionsShadowDistance,
    OptionsTextureQuality,
    OptionsUMATextureQuality,
    OptionsReflectionQuality,
    OptionsReflectedShadows,
    OptionsTreeQuality,
    OptionsGrassDistance,
    OptionsMotionBlur,
    OptionsWaterQuality,
    OptionsGraphicsQuality,
    OptionsBloom,
    OptionsDOF,
    OptionsSunShafts,
    OptionsDeferredLighting,
    OptionsSSAO,
    OptionsObjectBlur,
    OptionsShowCrosshair,
    OptionsShowCompass
}

/// <summary>
/// Called after a pref's stored value has actually changed, with the pref that changed.
/// </summary>
public interface IGamePrefsChangedListener
{
    void OnGamePrefChanged(EnumGamePrefs _gamePrefEnum);
}

public class GamePrefs
{
    // Each pref's default; its type is the default's type.
    private static readonly Dictionary<EnumGamePrefs, object> defaults = new Dictionary<EnumGamePrefs, object>
    {
        { EnumGamePrefs.GameMode, "GameModeSurvival" },
        { EnumGamePrefs.ServerPassword, string.Empty },
        { EnumGamePrefs.OptionsPlayerModelTexture, "Player/Textures/PlayerMale" },
        { EnumGamePrefs.OptionsOverallAudioVolumeLevel, 1f },
        { EnumGamePrefs.OptionsAmbientVolumeLevel, 0.5f },
        { EnumGamePrefs.OptionsMusicVolumeLevel, 0.6f },
        { EnumGamePrefs.OptionsMicVolumeLevel, 0.75f },
        { EnumGamePrefs.OptionsVoiceVolumeLevel, 0.75f },
        { EnumGamePrefs.OptionsVoiceChatEnabled, true },
        { EnumGamePrefs.OptionsViewDistance, 10 },
        { EnumGamePrefs.OptionsFieldOfView, 65 },
        { EnumGamePrefs.OptionsLODDistance, 0.5f },
        { EnumGamePrefs.OptionsBackgroundGlobalOpacity, 0.8f },
        { EnumGamePrefs.OptionsForegroundGlobalOpacity, 1f },
        { EnumGamePrefs.OptionsHudOpacity, 1f },
        { EnumGamePrefs.OptionsHudSize, 1 },
        { EnumGamePrefs.OptionsGamma, 0.5f },
        { EnumGamePrefs.OptionsWaterParticleLimiter, 0.5f },
        { EnumGamePrefs.OptionsVsync, 1 },
        { EnumGamePrefs.OptionsAA, 1 },
        { EnumGamePrefs.OptionsShadowDistance, 2 },
        { EnumGamePrefs.OptionsTextureQuality, 0 },
        { EnumGamePrefs.OptionsUMATextureQuality, 0 },
        { EnumGamePrefs.OptionsReflectionQuality, 2 },
        { EnumGamePrefs.OptionsReflectedShadows, false },
        { EnumGamePrefs.OptionsTreeQuality, 2 },
        { EnumGamePrefs.OptionsGrassDistance, 2 },
        { EnumGamePrefs.OptionsMotionBlur, 2 },
        { EnumGamePrefs.OptionsWaterQuality, 1 },
        { EnumGamePrefs.OptionsGraphicsQuality, 2 },
        { EnumGamePrefs.OptionsBloom, true },
        { EnumGamePrefs.OptionsDOF, false },
        { EnumGamePrefs.OptionsSunShafts, true },
        { EnumGamePrefs.OptionsDeferredLighting, true },
        { EnumGamePrefs.OptionsSSAO, true },
        { EnumGamePrefs.OptionsObjectBlur, true },
        { EnumGamePrefs.OptionsShowCrosshair, true },
        { EnumGamePrefs.OptionsShowCompass, true }
    };

    private static GamePrefs instance;

    /// <summary>
    /// Starts as a copy of the defaults, so every pref has a value before Load runs; a pref missing
    /// from defaults would throw KeyNotFoundException on any get or set.
    /// </summary>
    private readonly Dictionary<EnumGamePrefs, object> values = new Dictionary<EnumGamePrefs, object>(defaults);

    /// <summary>
    /// Prefs saved in addition to those whose names start with Options.
    /// </summary>
    private readonly HashSet<EnumGamePrefs> persistent = new HashSet<EnumGamePrefs>();

    private readonly List<IGamePrefsChangedListener> listeners = new List<IGamePrefsChangedListener>();

    public static GamePrefs Instance
    {
        get
        {
            if (GamePrefs.instance == null)
            {
                GamePrefs.instance = new GamePrefs();
            }
            return GamePrefs.instance;
        }
    }

    /// <summary>
    /// Returns the boxed default; callers must cast it to the pref's own type.
    /// </summary>
    public static object GetDefault(EnumGamePrefs _pref)
    {
        return GamePrefs.defaults[_pref];
    }

    /// <summary>
    /// A float value is rounded to the nearest integer, with ties going to the even one: 0.5 gives
    /// 0 and 1.5 gives 2. A bool gives 1 or 0, and a non-numeric string throws FormatException.
    /// </summary>
    public static int GetInt(EnumGamePrefs _pref)
    {
        return Convert.ToInt32(GamePrefs.Instance.values[_pref], CultureInfo.InvariantCulture);
    }

    public static float GetFloat(EnumGamePrefs _pref)
    {
        return Convert.ToSingle(GamePrefs.Instance.values[_pref], CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Numbers give true unless they are zero; a string must read "True" or "False", ignoring case.
    /// </summary>
    public static bool GetBool(EnumGamePrefs _pref)
    {
        return Convert.ToBoolean(GamePrefs.Instance.values[_pref], CultureInfo.InvariantCulture);
    }

    public static string GetString(EnumGamePrefs _pref)
    {
        return Convert.ToString(GamePrefs.Instance.values[_pref], CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// All four overloads end in SetValue, so the argument is converted to the pref's default type:
    /// Set(OptionsVsync, 1.6f) stores the int 2.
    /// </summary>
    public static void Set(EnumGamePrefs _pref, int _intValue)
    {
        GamePrefs.Instance.SetValue(_pref, _intValue);
    }

    public static void Set(EnumGamePrefs _pref, float _floatValue)
    {
        GamePrefs.Instance.SetValue(_pref, _floatValue);
    }

    public static void Set(EnumGamePrefs _pref, bool _boolValue)
    {
        GamePrefs.Instance.SetValue(_pref, _boolValue);
    }

    public static void Set(EnumGamePrefs _pref, string _stringValue)
    {
        GamePrefs.Instance.SetValue(_pref, _stringValue);
    }

    public static void SetPersistent(EnumGamePrefs _pref, bool _persistent)
    {
        if (_persistent)
        {
            GamePrefs.Instance.persistent.Add(_pref);
        }
        else
        {
            GamePrefs.Instance.persistent.Remove(_pref);
        }
    }

    /// <summary>
    /// Duplicates are allowed: a listener added twice is called twice, and one RemoveChangeListener
    /// call removes only one of the two entries.
    /// </summary>
    public static void AddChangeListener(IGamePrefsChangedListener _listener)
    {
        GamePrefs.Instance.listeners.Add(_listener);
    }

    public static void RemoveChangeListener(IGamePrefsChangedListener _listener)
    {
        GamePrefs.Instance.listeners.Remove(_listener);
    }

    private void SetValue(EnumGamePrefs _pref, object _value)
    {
        // A string loaded as "0.75" for a float pref becomes 0.75f. Text that does not parse
        // throws FormatException before anything is stored, so the old value stays.
        object value = Convert.ChangeType(_value, GamePrefs.defaults[_pref].GetType(), CultureInfo.InvariantCulture);
        // Both values now have the same type, so Equals compares them by value; an unchanged pref
        // notifies nobody.
        if (value.Equals(this.values[_pref]))
        {
            return;
        }
        this.values[_pref] = value;
        // Iterates a snapshot, so a listener may add or remove listeners while it is being
        // notified.
        foreach (IGamePrefsChangedListener listener in this.listeners.ToArray())
        {
            listener.OnGamePrefChanged(_pref);
        }
    }

    private bool IsPersistent(EnumGamePrefs _pref)
    {
        // Prefs named Options... are always persistent; others only if SetPersistent marked them.
        return _pref.ToString().StartsWith("Options") || this.persistent.Contains(_pref);
    }

    // Writes the persistent prefs to the PlayerPrefs.
    public void Save()
    {
        foreach (KeyValuePair<EnumGamePrefs, object> pair in this.values)
        {
            if (this.IsPersistent(pair.Key))
            {
                // The invariant culture writes 0.75 as "0.75" whatever the locale, matching the
                // invariant parse in SetValue on load.
                PlayerPrefs.SetString(pair.Key.ToString(), Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            }
        }
        PlayerPrefs.Save();
    }

    // Reads back what a save wrote: the game's start calls it.
    public void Load()
    {
        // Iterates the defaults' keys because SetValue changes this.values, which cannot be
        // changed while it is being enumerated.
        foreach (EnumGamePrefs pref in GamePrefs.defaults.Keys)
        {
            // A pref with no saved key keeps its current value, and any saved key is read whether
            // or not the pref is persistent.
            if (PlayerPrefs.HasKey(pref.ToString()))
            {
                this.SetValue(pref, PlayerPrefs.GetString(pref.ToString()));
            }
        }
    }
}
