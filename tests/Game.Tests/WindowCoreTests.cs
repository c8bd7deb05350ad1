/*
 * Checks window and tooltip behaviour through the Host that TestHost builds fresh for each test.
 * The tests cover tooltip listener removal, the info popup's fade, layout and hiding, the
 * component lifecycle order, controls that must refuse input, and a window that opens another when
 * it closes.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WindowCoreTests : TestHost
{
    [Fact]
    public void ToolTipEventReachesItsListenersOnly()
    {
        ToolTipEvent e = new ToolTipEvent();
        List<object> heard = new List<object>();
        ToolTipEventHandler kept = p => heard.Add("kept:" + p);
        ToolTipEventHandler removed = p => heard.Add("removed:" + p);
        // Firing before any handler is added must not throw.
        e.HandleEvent();
        e.EventHandler += kept;
        e.EventHandler += removed;
        // Only kept remains, so setting Parameter and firing records exactly one entry.
        e.EventHandler -= removed;
        e.Parameter = "Ammo";
        e.HandleEvent();
        Assert.Equal(new object[] { "kept:Ammo" }, heard);
    }

    [Fact]
    public void InfoPopupShowsFadesInAndHides()
    {
        this.Run("open OptionsAudio");
        this.Run("hover OptionsAudio/OkButton on");
        this.host.UiCamera.mousePosition = new Vector2(1270f, 10f);
        this.host.ToolTip.Parameter = new string[] { "Ammo", "Pistol rounds\nfor the pistol\n" };
        this.host.ToolTip.HandleEvent();
        NGuiWdwInfoPopup popup = this.host.InfoPopup;
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal(0f, popup.GetComponent<UIPanel>().alpha);
        Assert.Equal("Pistol rounds\nfor the pistol", popup.Content);
        // Alpha starts at 0 and reaches 1 after 0.95 seconds of simulated time.
        this.host.Wait(0.95f);
        Assert.Equal(1f, popup.GetComponent<UIPanel>().alpha);
        Assert.True(popup.uiBackground.width >= popup.uiContent.width && popup.uiBackground.width >= popup.uiHeader.width);
        // The background must be at least 49 units taller than the content.
        Assert.True(popup.uiBackground.height >= popup.uiContent.height + 49);
        Assert.True(popup.uiDivider.gameObject.activeSelf);
        // With the screen at 1024x768, integer halving gives 1270 - 512 = 758 and 10 - 384 = -374.
        // The popup must sit left of x 758 and above y -374.
        Assert.True(popup.transform.localPosition.x < 1270f - Screen.width / 2);
        Assert.True(popup.transform.localPosition.y > 10f - Screen.height / 2);

        popup.Header = string.Empty;
        // With an empty header, the content moves to (12, -8) and the divider hides. The test
        // compares formatted strings rather than exact floats.
        Assert.Equal(new Vector3(12f, -8f, 0f).ToString(), popup.uiContent.transform.localPosition.ToString());
        Assert.False(popup.uiDivider.gameObject.activeSelf);

        this.Run("hover OptionsAudio/OkButton off");
        Assert.False(popup.gameObject.activeSelf);
        // Hiding also clears the content label.
        Assert.Equal(string.Empty, popup.uiContent.text);
    }

    [Fact]
    public void InfoPopupHidesWithoutAModalWindow()
    {
        this.host.WindowManager.Open("looting", false);
        this.Run("hover looting on");
        this.Run("tooltip Ammo|Pistol rounds");
        // With only the looting window open, the tooltip command leaves the popup hidden.
        Assert.False(this.host.InfoPopup.gameObject.activeSelf);
    }

    private class Recorder : MonoBehaviour
    {
        public static List<string> Calls = new List<string>();

        protected void Awake() { Calls.Add("Awake"); }

        private void OnEnable() { Calls.Add("OnEnable"); }

        protected void Start() { Calls.Add("Start"); }

        private void Update() { Calls.Add("Update"); }

        protected void OnDisable() { Calls.Add("OnDisable"); }

        private void OnDestroy() { Calls.Add("OnDestroy"); }
    }

    [Fact]
    public void LifecycleRunsInTheEnginesOrderAndDestroyedObjectsAreNull()
    {
        Recorder.Calls.Clear();
        GameObject go = new GameObject("recorder");
        go.SetActive(false);
        Recorder r = go.AddComponent<Recorder>();
        Lifecycle.Frame();
        go.SetActive(true);
        Lifecycle.Frame();
        Lifecycle.Frame();
        go.SetActive(false);
        // Object here resolves to UnityEngine.Object, since this file does not import System.
        Object.Destroy(go);
        // The expected list fixes the order. Start comes once before the first Update. There is
        // one Update for each of the two active frames. OnDisable comes before OnDestroy because
        // the object is deactivated first.
        Assert.Equal(new string[] { "Awake", "OnEnable", "Start", "Update", "Update", "OnDisable", "OnDestroy" }, Recorder.Calls);
        // Destroyed components and GameObjects compare equal to null and convert to false through
        // the engine's overloaded operators.
        Assert.True(r == null);
        Assert.False(go);
    }

    [Fact]
    public void AClosedWindowsButtonAndALockedControlDoNothing()
    {
        this.Run("open Character");
        this.Run("close Character");
        Assert.StartsWith("error:", this.Run("click Character/Tabs/btnUndress"));
        this.host.Find("Character/Tabs/btnUndress").gameObject.SendMessage("OnClick");
        // Sending OnClick straight to the closed window's button must not change the item in
        // equipment slot 24, whose type stays 1.
        Assert.Equal(1, this.host.Player.equipment.GetSlotItem(24).type);

        this.Run("world on");
        this.Run("open OptionsAudio");
        Assert.StartsWith("error:", this.Run("slide OptionsAudio/SldMicAudio 0.05"));
        // With the world on, the mic slider refuses the command and the preference keeps 0.75.
        Assert.Equal(0.75f, GamePrefs.GetFloat(EnumGamePrefs.OptionsMicVolumeLevel));
        Assert.StartsWith("error:", this.Run("open NoSuchWindow"));
    }

    [Fact]
    public void ClosingAWindowOpensItsWindowOnClose()
    {
        GUIWindowManager wm = this.host.WindowManager;
        wm.Open("OptionsAudio", true, false, true);
        // After this call a modal window counts as open, and OptionsAudio names OptionsSelect as
        // the window to open on close.
        Assert.Equal("OptionsSelect", wm.GetWindow("OptionsAudio").openWindowOnClose);
        Assert.True(wm.IsModalWindowOpen());
        wm.Close("OptionsAudio");
        Assert.False(wm.IsWindowOpen("OptionsAudio"));
        Assert.True(wm.IsWindowOpen("OptionsSelect"));
        Assert.False(this.host.Find("OptionsAudio").gameObject.activeSelf);
        // Here it returns true, and afterwards no modal window remains open.
        Assert.True(wm.CloseAllOpenWindows(null));
        Assert.False(wm.IsModalWindowOpen());
    }
}
