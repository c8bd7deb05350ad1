/*
 * Resets audio or graphics prefs to their defaults, pushes stored prefs into Unity and other
 * subsystems, records the screen resolution, and expands a graphics-quality preset into detailed
 * prefs. All values are read from and written to GamePrefs, whose setters notify listeners only
 * when a value really changes. SetGraphicsQuality reads OptionsGraphicsQuality, so that pref must
 * be set before it is called.
 */
using System;
using UnityEngine;

public static class GameOptionsManager
{
    public enum ResetType
    {
        Audio,
        Graphics
    }

    /// <summary>
    /// The prefs that count as audio for ResetGameOptions; every other pref whose name starts with
    /// Options, except the player model texture, counts as graphics.
    /// </summary>
    private static readonly EnumGamePrefs[] audioPrefs = new EnumGamePrefs[]
    {
        EnumGamePrefs.OptionsOverallAudioVolumeLevel,
        EnumGamePrefs.OptionsAmbientVolumeLevel,
        EnumGamePrefs.OptionsMusicVolumeLevel,
        EnumGamePrefs.OptionsMicVolumeLevel,
        EnumGamePrefs.OptionsVoiceVolumeLevel,
        EnumGamePrefs.OptionsVoiceChatEnabled
    };

    // The detailed prefs each graphics preset (Low, Medium, High) writes, in that order.
    private static readonly EnumGamePrefs[] presetPrefs = new EnumGamePrefs[]
    {
        EnumGamePrefs.OptionsViewDistance,
        EnumGamePrefs.OptionsShadowDistance,
        EnumGamePrefs.OptionsTextureQuality,
        EnumGamePrefs.OptionsUMATextureQuality,
        EnumGamePrefs.OptionsReflectionQuality,
        EnumGamePrefs.OptionsTreeQuality,
        EnumGamePrefs.OptionsGrassDistance,
        EnumGamePrefs.OptionsMotionBlur,
        EnumGamePrefs.OptionsWaterQuality,
        EnumGamePrefs.OptionsAA
    };

    /// <summary>
    /// One row for each quality value 0, 1 and 2; column i holds the value for presetPrefs[i], so
    /// every row needs exactly as many entries as presetPrefs.
    /// </summary>
    private static readonly int[][] presets = new int[][]
    {
        new int[] { 5, 0, 2, 2, 0, 0, 0, 0, 0, 0 },
        new int[] { 7, 1, 1, 1, 1, 1, 1, 1, 0, 1 },
        new int[] { 10, 2, 0, 0, 2, 2, 2, 2, 1, 1 }
    };

    public static bool ResetGameOptions(ResetType _type)
    {
        // Prefs are sorted by enum name, so GameMode and ServerPassword are never reset, while
        // prefs such as OptionsVsync or OptionsShowCrosshair count as graphics.
        foreach (EnumGamePrefs pref in Enum.GetValues(typeof(EnumGamePrefs)))
        {
            bool isAudio = Array.IndexOf(GameOptionsManager.audioPrefs, pref) >= 0;
            // OptionsPlayerModelTexture is the only Options pref with a string default; excluding
            // it leaves every reset default an int, float or bool.
            bool isGraphics = pref.ToString().StartsWith("Options") && !isAudio && pref != EnumGamePrefs.OptionsPlayerModelTexture;
            if ((_type == ResetType.Audio && isAudio) || (_type == ResetType.Graphics && isGraphics))
            {
                object value = GamePrefs.GetDefault(pref);
                if (value is int)
                {
                    GamePrefs.Set(pref, (int)value);
                }
                else if (value is float)
                {
                    GamePrefs.Set(pref, (float)value);
                }
                else
                {
                    // Whatever is neither int nor float is cast to bool; the filters above make
                    // that hold for the current defaults.
                    GamePrefs.Set(pref, (bool)value);
                }
            }
        }
        // Returns true whatever was reset.
        return true;
    }

    public static void SetResolution(GUIWindowManager _windowManager, int _width, int _height, bool _fullscreen)
    {
        // Applies the mode at once, then records width, height and fullscreen in PlayerPrefs, with
        // fullscreen stored as 1 or 0; Save flushes them to disk.
        Screen.SetResolution(_width, _height, _fullscreen);
        PlayerPrefs.SetInt(A.VX.HH(330529), _width);
        PlayerPrefs.SetInt(A.VX.HH(330590), _height);
        PlayerPrefs.SetInt(A.VX.HH(324975), _fullscreen ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static void ApplyAllOptions(NGUIWindowManager _nguiWindowManager)
    {
        QualitySettings.vSyncCount = GamePrefs.GetInt(EnumGamePrefs.OptionsVsync);
        // Overall volume is capped at 1: a stored 1.5 gives a listener volume of 1.
        AudioListener.volume = Math.Min(GamePrefs.GetFloat(EnumGamePrefs.OptionsOverallAudioVolumeLevel), 1f);
        WaterSplashCubes.particleLimiter = GamePrefs.GetFloat(EnumGamePrefs.OptionsWaterParticleLimiter);
        PlayerReflectionProbe.SetReflectionSettings(GamePrefs.GetInt(EnumGamePrefs.OptionsReflectionQuality), GamePrefs.GetBool(EnumGamePrefs.OptionsReflectedShadows));
        MeshDescription.SetWaterQuality(null, GamePrefs.GetInt(EnumGamePrefs.OptionsWaterQuality));
    }

    // Writes the preset in OptionsGraphicsQuality into the detailed prefs; past the presets nothing changes.
    public static void SetGraphicsQuality()
    {
        int quality = GamePrefs.GetInt(EnumGamePrefs.OptionsGraphicsQuality);
        if (quality < 0 || quality >= GameOptionsManager.presets.Length)
        {
            return;
        }
        for (int i = 0; i < GameOptionsManager.presetPrefs.Length; i++)
        {
            // Each Set notifies listeners separately. For quality 1 this writes view distance 7,
            // shadow distance 1, texture, UMA texture, reflection, tree, grass and motion blur 1,
            // water quality 0 and AA 1.
            GamePrefs.Set(GameOptionsManager.presetPrefs[i], GameOptionsManager.presets[quality][i]);
        }
    }
}
