/*
 * Tests the options screens and the GamePrefs store behind them. Audio controls write prefs as
 * soon as they move; Apply saves them to prefs.txt, and Close throws away changes that were not
 * applied; while a world is running, some controls are locked. The graphics window's popups,
 * presets, Cancel and OK are checked, along with change listeners, persistence across save and
 * load, and reset by group. The last test covers the clamping, step snapping and change-only
 * events of the slider, popup and checkbox controls.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class OptionsTests : TestHost
{
    [Fact]
    public void AudioOptionsShowSetSaveRevertAndLock()
    {
        // Moving a slider writes the pref right away (0.25 is read back before Apply), and the
        // overall slider sets AudioListener.volume directly.
        this.Run("open OptionsAudio");
        Assert.Equal("60 %", this.Text("OptionsAudio/TxtMusicAudio"));
        Assert.Equal(0.75f, this.Get<UISlider>("OptionsAudio/SldMicAudio").value);
        this.Run("slide OptionsAudio/SldMusicAudio 0.25");
        Assert.Equal("25 %", this.Text("OptionsAudio/TxtMusicAudio"));
        Assert.Equal(0.25f, GamePrefs.GetFloat(EnumGamePrefs.OptionsMusicVolumeLevel));
        this.Run("slide OptionsAudio/SldOverallAudio 0.4");
        Assert.Equal(0.4f, AudioListener.volume);
        this.Run("tick OptionsAudio/ChkVoiceChat off");
        Assert.False(GamePrefs.GetBool(EnumGamePrefs.OptionsVoiceChatEnabled));
        // Apply writes prefs.txt as lines of name, tab, value.
        this.Run("click OptionsAudio/ApplyButton");
        Assert.Contains("OptionsMusicVolumeLevel\t0.25", File.ReadAllText(Path.Combine(PlayerPrefs.Folder, "prefs.txt")));
        // Defaults puts music back to 0.6 and turns voice chat on. Close then discards the
        // unapplied 0.3 slide and leaves 0.6, whereas a 0.45 slide followed by Apply survives
        // Close.
        this.Run("click OptionsAudio/DefaultsButton");
        Assert.Equal(0.6f, this.Get<UISlider>("OptionsAudio/SldMusicAudio").value);
        Assert.True(GamePrefs.GetBool(EnumGamePrefs.OptionsVoiceChatEnabled));
        this.Run("slide OptionsAudio/SldMusicAudio 0.3");
        this.Run("click OptionsAudio/CloseButton");
        Assert.Equal(0.6f, GamePrefs.GetFloat(EnumGamePrefs.OptionsMusicVolumeLevel));
        Assert.True(this.host.WindowManager.IsWindowOpen("OptionsSelect"));
        this.Run("open OptionsAudio");
        this.Run("slide OptionsAudio/SldMusicAudio 0.45");
        this.Run("click OptionsAudio/ApplyButton");
        this.Run("click OptionsAudio/CloseButton");
        Assert.Equal(0.45f, GamePrefs.GetFloat(EnumGamePrefs.OptionsMusicVolumeLevel));

        // With a world running, the mic slider, the voice slider's thumb and the voice chat
        // checkbox are disabled, and the mic slider is dimmed to alpha 0.35. OK still saves the
        // music change and closes the window.
        this.Run("world on");
        this.Run("open OptionsAudio");
        this.Run("slide OptionsAudio/SldMusicAudio 0.9");
        Assert.False(this.Get<BoxCollider>("OptionsAudio/SldMicAudio").enabled);
        Assert.False(this.Get<UISprite>("OptionsAudio/SldVoiceAudio/Thumb").enabled);
        Assert.False(this.Get<UICheckbox>("OptionsAudio/ChkVoiceChat").enabled);
        Assert.Equal(0.35f, this.Get<UISlider>("OptionsAudio/SldMicAudio").alpha);
        this.Run("click OptionsAudio/OkButton");
        Assert.Equal(0.9f, GamePrefs.GetFloat(EnumGamePrefs.OptionsMusicVolumeLevel));
        Assert.False(this.host.WindowManager.IsWindowOpen("OptionsAudio"));
    }

    /// <summary>
    /// Reads the current value of a popup under OptionsGraphics whose child name comes from
    /// A.VX.HH.
    /// </summary>
    private string Popup(int _name)
    {
        return this.Get<UIPopupList>("OptionsGraphics/" + A.VX.HH(_name)).value;
    }

    [Fact]
    public void GraphicsOptionsFillApplyCancelAndPreset()
    {
        // Values set before opening appear as extra "User" entries: shadow distance 30 becomes
        // "User 30 m" after Off, Near and Far, and one popup shows "User 7".
        GamePrefs.Set(EnumGamePrefs.OptionsShadowDistance, 30);
        GamePrefs.Set(EnumGamePrefs.OptionsTreeQuality, 7);
        bool changed = false;
        NGuiWdwOptionsGraphics.NGuiGraphicsOptionsChanged listener = () => changed = true;
        NGuiWdwOptionsGraphics.OnGraphicsChanged += listener;
        this.Run("open OptionsGraphics");
        Assert.Equal(new List<string> { "1920x1080", "1024x768" }, this.Get<UIPopupList>("OptionsGraphics/popResolution").items);
        Assert.Equal(new List<string> { "Off", "Near", "Far", "User 30 m" }, this.Get<UIPopupList>("OptionsGraphics/popShadows").items);
        Assert.Equal("User 7", this.Popup(360372));
        Assert.Equal(5f / 7f, this.Get<UISlider>("OptionsGraphics/sldViewDistanceValue").value, 3);
        Assert.Equal("100%", this.Text("OptionsGraphics/lblGammaValue"));

        // Cancel throws away the slider moves and leaves the field of view at 65. The same moves
        // followed by OK give 85 for slider value 1 and 0.25 for LOD 0.1, and opacity 0 becomes
        // cMinGlobalBackgroundOpacity. The user shadow and tree values come through unchanged, and
        // the resolution reaches both Screen.width and PlayerPrefs.
        this.Run("slide OptionsGraphics/sldFOV 1");
        this.Run("slide OptionsGraphics/sldLODDistance 0.1");
        this.Run("slide OptionsGraphics/sliderBgOpacity 0");
        this.Run("click OptionsGraphics/btnCancel");
        Assert.Equal(65, GamePrefs.GetInt(EnumGamePrefs.OptionsFieldOfView));
        Assert.True(this.host.WindowManager.IsWindowOpen("OptionsSelect"));

        this.Run("open OptionsGraphics");
        this.Run("slide OptionsGraphics/sldFOV 1");
        this.Run("slide OptionsGraphics/sldLODDistance 0.1");
        this.Run("slide OptionsGraphics/sliderBgOpacity 0");
        this.Run("pick OptionsGraphics/popResolution 1920x1080");
        this.Run("click OptionsGraphics/btnOK");
        NGuiWdwOptionsGraphics.OnGraphicsChanged -= listener;
        Assert.True(changed);
        Assert.Equal(85, GamePrefs.GetInt(EnumGamePrefs.OptionsFieldOfView));
        Assert.Equal(0.25f, GamePrefs.GetFloat(EnumGamePrefs.OptionsLODDistance));
        Assert.Equal(30, GamePrefs.GetInt(EnumGamePrefs.OptionsShadowDistance));
        Assert.Equal(7, GamePrefs.GetInt(EnumGamePrefs.OptionsTreeQuality));
        Assert.Equal(Constants.cMinGlobalBackgroundOpacity, this.host.Xui.BackgroundGlobalOpacity);
        Assert.Equal(1920, Screen.width);
        Assert.Equal(1920, PlayerPrefs.GetInt(A.VX.HH(330529)));
        Assert.False(this.host.WindowManager.IsWindowOpen("OptionsGraphics"));

        this.Run("open OptionsGraphics");
        // Picking Low and then clicking the popup applies the preset: view distance 5, one popup
        // Off and the other Low. Defaults then brings back field of view 65 and Far.
        this.Run("pick OptionsGraphics/popGraphicsQuality Low");
        this.Run("click OptionsGraphics/popGraphicsQuality");
        Assert.Equal(5, GamePrefs.GetInt(EnumGamePrefs.OptionsViewDistance));
        Assert.Equal("Off", this.Popup(360234));
        Assert.Equal("Low", this.Popup(360372));
        this.Run("click OptionsGraphics/btnDefaults");
        Assert.Equal(65, GamePrefs.GetInt(EnumGamePrefs.OptionsFieldOfView));
        Assert.Equal("Far", this.Popup(360234));

        // With a world running, reopening locks view distance: the lock note shows, the slider's
        // collider is disabled, and the title gains a leading "* ".
        this.Run("world on");
        this.Run("close OptionsGraphics");
        this.Run("open OptionsGraphics");
        Assert.True(this.host.Find("OptionsGraphics/lblViewDistanceLockInfo").gameObject.activeSelf);
        Assert.False(this.Get<BoxCollider>("OptionsGraphics/sldViewDistanceValue").enabled);
        Assert.Equal("* View Distance", this.Text("OptionsGraphics/lblViewDistanceTitle"));
    }

    [Fact]
    public void GraphicsOptionsKeepTheHudOpacityAndTheScreen()
    {
        // Both the pref and the slider are set to 0.6 before opening. The window shows "60%", and
        // OK keeps 0.6 while Subtle motion blur sets the camera effect's QualityLevel to 1. The
        // engine report still gives 1024x768 windowed.
        this.Run("pref OptionsHudOpacity 0.6");
        this.Get<UISlider>("OptionsGraphics/HudOptionsPanel/sldHudOpacity").value = 0.6f;
        this.Run("open OptionsGraphics");
        Assert.Equal(0.6f, this.Get<UISlider>("OptionsGraphics/HudOptionsPanel/sldHudOpacity").value);
        Assert.Equal("60%", this.Text("OptionsGraphics/HudOptionsPanel/lblHudOpacityValue"));
        this.Run("pick OptionsGraphics/popMotionBlur Subtle");
        this.Run("click OptionsGraphics/btnOK");
        Assert.Equal(1, Camera.main.GetComponent<AmplifyMotionEffect>().QualityLevel);
        Assert.Equal(0.6f, GamePrefs.GetFloat(EnumGamePrefs.OptionsHudOpacity));
        Assert.StartsWith("screen=1024x768 fullscreen=False", this.Run("engine"));
    }

    /// <summary>
    /// Records each pref it is told about, in order, so the test can see exactly which
    /// notifications arrived.
    /// </summary>
    private class Listener : IGamePrefsChangedListener
    {
        public List<EnumGamePrefs> Heard = new List<EnumGamePrefs>();

        public void OnGamePrefChanged(EnumGamePrefs _pref)
        {
            this.Heard.Add(_pref);
        }
    }

    [Fact]
    public void PrefsTellListenersOfChangesAndReadBackWhatWasSaved()
    {
        // Heard holds OptionsGamma only once: the two sets made while registered produce a single
        // entry, and the set after removal adds nothing.
        Listener listener = new Listener();
        GamePrefs.AddChangeListener(listener);
        GamePrefs.Set(EnumGamePrefs.OptionsGamma, 0.5f);
        GamePrefs.Set(EnumGamePrefs.OptionsGamma, 0.7f);
        GamePrefs.RemoveChangeListener(listener);
        GamePrefs.Set(EnumGamePrefs.OptionsGamma, 0.8f);
        Assert.Equal(new List<EnumGamePrefs> { EnumGamePrefs.OptionsGamma }, listener.Heard);

        // After saving and then changing three prefs, reloading from disk brings gamma back to the
        // saved 0.8 and GameMode, marked persistent, back to creative. ServerPassword keeps its
        // in-memory "other". PlayerPrefs.Reload must run before Load so that Load reads the file
        // again.
        GamePrefs.Set(EnumGamePrefs.GameMode, "GameModeCreative");
        GamePrefs.Set(EnumGamePrefs.ServerPassword, "pw");
        GamePrefs.SetPersistent(EnumGamePrefs.GameMode, true);
        GamePrefs.Instance.Save();
        GamePrefs.Set(EnumGamePrefs.OptionsGamma, 0.1f);
        GamePrefs.Set(EnumGamePrefs.GameMode, "GameModeSurvival");
        GamePrefs.Set(EnumGamePrefs.ServerPassword, "other");
        PlayerPrefs.Reload();
        GamePrefs.Instance.Load();
        Assert.Equal(0.8f, GamePrefs.GetFloat(EnumGamePrefs.OptionsGamma));
        Assert.Equal("GameModeCreative", GamePrefs.GetString(EnumGamePrefs.GameMode));
        Assert.Equal("other", GamePrefs.GetString(EnumGamePrefs.ServerPassword));
        GamePrefs.SetPersistent(EnumGamePrefs.GameMode, false);
    }

    [Fact]
    public void ResetAndPresetsTouchTheirOwnGroupOnly()
    {
        // The Audio reset returns true, restores music to 0.6 and leaves the field of view at 80;
        // only the Graphics reset puts it back to 65.
        GamePrefs.Set(EnumGamePrefs.OptionsMusicVolumeLevel, 0.1f);
        GamePrefs.Set(EnumGamePrefs.OptionsFieldOfView, 80);
        Assert.True(GameOptionsManager.ResetGameOptions(GameOptionsManager.ResetType.Audio));
        Assert.Equal(0.6f, GamePrefs.GetFloat(EnumGamePrefs.OptionsMusicVolumeLevel));
        Assert.Equal(80, GamePrefs.GetInt(EnumGamePrefs.OptionsFieldOfView));
        GameOptionsManager.ResetGameOptions(GameOptionsManager.ResetType.Graphics);
        Assert.Equal(65, GamePrefs.GetInt(EnumGamePrefs.OptionsFieldOfView));

        // Quality 1 sets view distance 7 and shadow distance 1, and quality 3 also gives view
        // distance 7.
        GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 1);
        GameOptionsManager.SetGraphicsQuality();
        Assert.Equal(7, GamePrefs.GetInt(EnumGamePrefs.OptionsViewDistance));
        Assert.Equal(1, GamePrefs.GetInt(EnumGamePrefs.OptionsShadowDistance));
        GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 3);
        GameOptionsManager.SetGraphicsQuality();
        Assert.Equal(7, GamePrefs.GetInt(EnumGamePrefs.OptionsViewDistance));
    }

    [Fact]
    public void ControlsClampSnapAndFireOnlyOnChange()
    {
        // With 8 steps the slider only takes the values k/7. 0.3 snaps to 2/7 (0.3 × 7 = 2.1,
        // which rounds to 2), and 0.29 snaps to the same 2/7, so no event fires. 1.5 clamps to 1,
        // a change, which makes two events.
        UISlider slider = new GameObject("s").AddComponent<UISlider>();
        int fired = 0;
        EventDelegate.Add(slider.onChange, () => fired++);
        slider.numberOfSteps = 8;
        slider.value = 0.3f;
        Assert.Equal(2f / 7f, slider.value, 5);
        slider.value = 0.29f;
        slider.value = 1.5f;
        Assert.Equal(1f, slider.value);
        Assert.Equal(2, fired);

        UIPopupList popup = new GameObject("p").AddComponent<UIPopupList>();
        UICheckbox check = new GameObject("c").AddComponent<UICheckbox>();
        EventDelegate.Callback onPopup = () => fired++;
        EventDelegate.Add(popup.onChange, onPopup);
        check.onStateChange += _state => fired++;
        // Setting the same value twice fires only once, for the popup and for the checkbox alike,
        // bringing the count to 4. Remove returns true for a callback that is present and false
        // once it has been removed.
        popup.value = "High";
        popup.value = "High";
        check.isChecked = true;
        check.isChecked = true;
        Assert.Equal(4, fired);
        Assert.True(EventDelegate.Remove(popup.onChange, onPopup));
        Assert.False(EventDelegate.Remove(popup.onChange, onPopup));
    }
}
