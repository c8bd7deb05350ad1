/*
 * Edits audio options with a live preview and a confirm-or-revert choice. OnEnable snapshots the
 * stored volumes and voice-chat flag into the cached fields, then copies them into the current
 * fields and the controls. Each slider or checkbox change updates its current field and label and
 * writes it to GamePrefs at once. Close restores the snapshot, Ok saves the current values, Apply
 * saves and takes a new snapshot, and Defaults resets audio options and saves them; each of these
 * paths saves GamePrefs. Mic, voice and voice-chat controls are locked while a world is loaded.
 */
using System;
using UnityEngine;

public class NGuiWdwOptionsAudio : MonoBehaviour, INGuiButtonOnClick
{
    private GUIWindowManager gui;

    private Transform closeButton;

    private Transform okButton;

    private Transform applyButton;

    private Transform defaultsButton;

    private UISlider sldOverallAudio;

    private UISlider sldAmbientAudio;

    private UISlider sldMusicAudio;

    private UISlider sldMicAudio;

    private UISlider sldVoiceAudio;

    private UILabel txtOverallAudio;

    private UILabel txtAmbientAudio;

    private UILabel txtMusicAudio;

    private UILabel txtMicAudio;

    private UILabel txtVoiceAudio;

    private UICheckbox chkVoiceChat;

    /// <summary>
    /// Snapshot taken in OnEnable; Close writes these back.
    /// </summary>
    private float cachedOverallAudio;

    private float cachedAmbientAudio;

    private float cachedMusicAudio;

    private float cachedMicAudio;

    private float cachedVoiceAudio;

    private bool cachedVoiceChatEnable;

    /// <summary>
    /// Live values the controls edit; Ok and Apply persist them.
    /// </summary>
    private float currentOverallAudio;

    private float currentAmbientAudio;

    private float currentMusicAudio;

    private float currentMicAudio;

    private float currentVoiceAudio;

    private bool currentVoiceChatEnable;

    protected void Awake()
    {
        this.gui = base.GetComponentInParent<GUIWindowManager>();
        NGUIWindowManager nguiWindowManager = base.GetComponentInParent<NGUIWindowManager>();
        Transform window = nguiWindowManager.GetWindow(EnumNGUIWindow.OptionsAudio);
        // Closing this window reopens the options-select window.
        this.gui.GetWindow(EnumNGUIWindow.OptionsAudio.ToString()).openWindowOnClose = EnumNGUIWindow.OptionsSelect.ToString();
        this.closeButton = window.Find("CloseButton");
        if (this.closeButton != null)
        {
            this.closeButton.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
        }
        this.okButton = window.Find("OkButton");
        if (this.okButton != null)
        {
            this.okButton.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
        }
        this.applyButton = window.Find("ApplyButton");
        if (this.applyButton != null)
        {
            this.applyButton.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
        }
        this.defaultsButton = window.Find("DefaultsButton");
        if (this.defaultsButton != null)
        {
            this.defaultsButton.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
        }
        // Labels, sliders and the checkbox are found without null checks, so the window must
        // contain all of them.
        this.txtOverallAudio = window.Find("TxtOverallAudio").GetComponent<UILabel>();
        this.txtAmbientAudio = window.Find("TxtAmbientAudio").GetComponent<UILabel>();
        this.txtMusicAudio = window.Find("TxtMusicAudio").GetComponent<UILabel>();
        this.txtMicAudio = window.Find("TxtMicAudio").GetComponent<UILabel>();
        this.txtVoiceAudio = window.Find("TxtVoiceAudio").GetComponent<UILabel>();
        this.sldOverallAudio = window.Find("SldOverallAudio").GetComponent<UISlider>();
        // Zero steps leaves the slider continuous rather than snapped to notches.
        this.sldOverallAudio.numberOfSteps = 0;
        this.sldAmbientAudio = window.Find("SldAmbientAudio").GetComponent<UISlider>();
        this.sldAmbientAudio.numberOfSteps = 0;
        this.sldMusicAudio = window.Find("SldMusicAudio").GetComponent<UISlider>();
        this.sldMusicAudio.numberOfSteps = 0;
        this.sldMicAudio = window.Find("SldMicAudio").GetComponent<UISlider>();
        this.sldMicAudio.numberOfSteps = 0;
        this.sldVoiceAudio = window.Find("SldVoiceAudio").GetComponent<UISlider>();
        this.sldVoiceAudio.numberOfSteps = 0;
        this.chkVoiceChat = window.Find("ChkVoiceChat").GetComponent<UICheckbox>();
        // These subscriptions are undone in OnDestroy, so the handlers do not outlive this
        // component.
        EventDelegate.Add(this.sldOverallAudio.onChange, this.OnSliderOverallAudioChange);
        EventDelegate.Add(this.sldAmbientAudio.onChange, this.OnSliderAmbientAudioChange);
        EventDelegate.Add(this.sldMusicAudio.onChange, this.OnSliderMusicAudioChange);
        EventDelegate.Add(this.sldMicAudio.onChange, this.OnSliderMicAudioChange);
        EventDelegate.Add(this.sldVoiceAudio.onChange, this.OnSliderVoiceAudioChange);
        this.chkVoiceChat.onStateChange += this.OnVoiceChatEnableChange;
    }

    protected void OnDestroy()
    {
        EventDelegate.Remove(this.sldOverallAudio.onChange, this.OnSliderOverallAudioChange);
        EventDelegate.Remove(this.sldAmbientAudio.onChange, this.OnSliderAmbientAudioChange);
        EventDelegate.Remove(this.sldMusicAudio.onChange, this.OnSliderMusicAudioChange);
        EventDelegate.Remove(this.sldMicAudio.onChange, this.OnSliderMicAudioChange);
        EventDelegate.Remove(this.sldVoiceAudio.onChange, this.OnSliderVoiceAudioChange);
        this.chkVoiceChat.onStateChange -= this.OnVoiceChatEnableChange;
    }

    protected void OnEnable()
    {
        // Reads the stored values fresh on every enable, so reopening the window starts from what
        // GamePrefs now holds.
        this.cachedOverallAudio = GamePrefs.GetFloat(EnumGamePrefs.OptionsOverallAudioVolumeLevel);
        this.cachedAmbientAudio = GamePrefs.GetFloat(EnumGamePrefs.OptionsAmbientVolumeLevel);
        this.cachedMusicAudio = GamePrefs.GetFloat(EnumGamePrefs.OptionsMusicVolumeLevel);
        this.cachedMicAudio = GamePrefs.GetFloat(EnumGamePrefs.OptionsMicVolumeLevel);
        this.cachedVoiceAudio = GamePrefs.GetFloat(EnumGamePrefs.OptionsVoiceVolumeLevel);
        this.cachedVoiceChatEnable = GamePrefs.GetBool(EnumGamePrefs.OptionsVoiceChatEnabled);
        this.currentOverallAudio = this.cachedOverallAudio;
        this.currentAmbientAudio = this.cachedAmbientAudio;
        this.currentMusicAudio = this.cachedMusicAudio;
        this.currentMicAudio = this.cachedMicAudio;
        this.currentVoiceAudio = this.cachedVoiceAudio;
        this.currentVoiceChatEnable = this.cachedVoiceChatEnable;
        // A loaded world means a game is running; mic, voice and voice-chat controls are then made
        // non-interactive and dimmed to 0.35 alpha.
        bool notInGame = GameManager.Instance.World == null;
        float alpha = notInGame ? 1f : 0.35f;
        // Labels are drawn from the current values, which equal the snapshot at this point.
        this.RefreshInfo();
        // Sliders and checkbox are set from the snapshot so they match the labels.
        this.sldOverallAudio.value = this.cachedOverallAudio;
        this.sldAmbientAudio.value = this.cachedAmbientAudio;
        this.sldMusicAudio.value = this.cachedMusicAudio;
        this.sldMicAudio.value = this.cachedMicAudio;
        this.sldVoiceAudio.value = this.cachedVoiceAudio;
        this.chkVoiceChat.isChecked = this.cachedVoiceChatEnable;
        // Disabling the collider stops clicks, and hiding the thumb sprite shows the slider as
        // locked.
        this.sldMicAudio.transform.GetComponent<BoxCollider>().enabled = notInGame;
        this.sldMicAudio.thumb.GetComponent<UISprite>().enabled = notInGame;
        this.sldVoiceAudio.transform.GetComponent<BoxCollider>().enabled = notInGame;
        this.sldVoiceAudio.thumb.GetComponent<UISprite>().enabled = notInGame;
        this.chkVoiceChat.transform.GetComponent<BoxCollider>().enabled = notInGame;
        this.chkVoiceChat.enabled = notInGame;
        this.sldMicAudio.alpha = alpha;
        this.sldVoiceAudio.alpha = alpha;
        // The checkbox's button component is disabled here whether or not a game is running.
        this.chkVoiceChat.transform.GetComponent<UIButton>().enabled = false;
    }

    protected void OnSliderOverallAudioChange()
    {
        // UIProgressBar.current is the slider raising this onChange, so each handler reads its own
        // slider's value.
        this.currentOverallAudio = UIProgressBar.current.value;
        this.RefreshInfo();
        // Writing the preference at once gives a live preview that Close can still undo from the
        // snapshot.
        GamePrefs.Set(EnumGamePrefs.OptionsOverallAudioVolumeLevel, this.currentOverallAudio);
        // Listener volume is capped at 1 even if the stored value is higher.
        AudioListener.volume = Math.Min(this.currentOverallAudio, 1f);
    }

    protected void OnSliderAmbientAudioChange()
    {
        // The ambient, music, mic and voice handlers only store, relabel and set their preference;
        // only the overall slider touches the listener volume.
        this.currentAmbientAudio = UIProgressBar.current.value;
        this.RefreshInfo();
        GamePrefs.Set(EnumGamePrefs.OptionsAmbientVolumeLevel, this.currentAmbientAudio);
    }

    protected void OnSliderMusicAudioChange()
    {
        this.currentMusicAudio = UIProgressBar.current.value;
        this.RefreshInfo();
        GamePrefs.Set(EnumGamePrefs.OptionsMusicVolumeLevel, this.currentMusicAudio);
    }

    protected void OnSliderMicAudioChange()
    {
        this.currentMicAudio = UIProgressBar.current.value;
        this.RefreshInfo();
        GamePrefs.Set(EnumGamePrefs.OptionsMicVolumeLevel, this.currentMicAudio);
    }

    protected void OnSliderVoiceAudioChange()
    {
        this.currentVoiceAudio = UIProgressBar.current.value;
        this.RefreshInfo();
        GamePrefs.Set(EnumGamePrefs.OptionsVoiceVolumeLevel, this.currentVoiceAudio);
    }

    protected void OnVoiceChatEnableChange(bool _isChecked)
    {
        // Voice chat is previewed into GamePrefs the same way as the sliders.
        this.currentVoiceChatEnable = _isChecked;
        this.RefreshInfo();
        GamePrefs.Set(EnumGamePrefs.OptionsVoiceChatEnabled, this.currentVoiceChatEnable);
    }

    private void RefreshInfo()
    {
        // Values are fractions shown as truncated percentages: 0.456 becomes "45 %".
        this.txtOverallAudio.text = string.Format("{0} %", (int)(this.currentOverallAudio * 100f));
        this.txtAmbientAudio.text = string.Format("{0} %", (int)(this.currentAmbientAudio * 100f));
        this.txtMusicAudio.text = string.Format("{0} %", (int)(this.currentMusicAudio * 100f));
        this.txtMicAudio.text = string.Format("{0} %", (int)(this.currentMicAudio * 100f));
        this.txtVoiceAudio.text = string.Format("{0} %", (int)(this.currentVoiceAudio * 100f));
        // Also pushes the current flag back into the checkbox, keeping it in step when values
        // change from code.
        this.chkVoiceChat.isChecked = this.currentVoiceChatEnable;
    }

    private void RevertChanges()
    {
        GamePrefs.Set(EnumGamePrefs.OptionsOverallAudioVolumeLevel, this.cachedOverallAudio);
        // Applies the restored overall volume to the listener too, then saves so the reverted
        // values persist.
        AudioListener.volume = Math.Min(this.cachedOverallAudio, 1f);
        GamePrefs.Set(EnumGamePrefs.OptionsAmbientVolumeLevel, this.cachedAmbientAudio);
        GamePrefs.Set(EnumGamePrefs.OptionsMusicVolumeLevel, this.cachedMusicAudio);
        GamePrefs.Set(EnumGamePrefs.OptionsMicVolumeLevel, this.cachedMicAudio);
        GamePrefs.Set(EnumGamePrefs.OptionsVoiceVolumeLevel, this.cachedVoiceAudio);
        GamePrefs.Set(EnumGamePrefs.OptionsVoiceChatEnabled, this.cachedVoiceChatEnable);
        GamePrefs.Instance.Save();
    }

    private void SaveChanges()
    {
        GamePrefs.Set(EnumGamePrefs.OptionsOverallAudioVolumeLevel, this.currentOverallAudio);
        AudioListener.volume = Math.Min(this.currentOverallAudio, 1f);
        GamePrefs.Set(EnumGamePrefs.OptionsAmbientVolumeLevel, this.currentAmbientAudio);
        GamePrefs.Set(EnumGamePrefs.OptionsMusicVolumeLevel, this.currentMusicAudio);
        GamePrefs.Set(EnumGamePrefs.OptionsMicVolumeLevel, this.currentMicAudio);
        GamePrefs.Set(EnumGamePrefs.OptionsVoiceVolumeLevel, this.currentVoiceAudio);
        GamePrefs.Set(EnumGamePrefs.OptionsVoiceChatEnabled, this.currentVoiceChatEnable);
        // The slider handlers only call Set; this Save is what the Ok, Apply and Defaults paths
        // add.
        GamePrefs.Instance.Save();
    }

    public void NGuiButtonOnClick(Transform _t)
    {
        if (_t == this.closeButton)
        {
            // Close discards edits made since the last snapshot by restoring it before closing.
            this.RevertChanges();
            this.gui.Close(EnumNGUIWindow.OptionsAudio.ToString());
            return;
        }
        if (_t == this.okButton)
        {
            this.SaveChanges();
            this.gui.Close(EnumNGUIWindow.OptionsAudio.ToString());
            return;
        }
        if (_t == this.applyButton)
        {
            // Re-running OnEnable after saving makes the saved values the new snapshot, so a later
            // Close reverts only to them.
            this.SaveChanges();
            this.OnEnable();
            return;
        }
        if (_t == this.defaultsButton)
        {
            GameOptionsManager.ResetGameOptions(GameOptionsManager.ResetType.Audio);
            // Order matters: OnEnable loads the defaults into the current fields before
            // SaveChanges writes them; reversed, the old current values would overwrite the
            // defaults.
            this.OnEnable();
            this.SaveChanges();
            return;
        }
    }
}
