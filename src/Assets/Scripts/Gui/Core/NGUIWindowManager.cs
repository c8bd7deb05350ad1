using System;
using UnityEngine;

public enum EnumNGUIWindow
{
    CheckingVersion,
    TitleMenu,
    NewGame,
    OptionsSelect,
    OptionsAudio,
    OptionsGraphics,
    Character
}

public class NGUIWindowManager : MonoBehaviour
{
    // Makes the windows under the UI root known to the GUIWindowManager before any of them wakes.
    protected void Awake()
    {
        GUIWindowManager windowManager = base.GetComponent<GUIWindowManager>();
        foreach (EnumNGUIWindow window in Enum.GetValues(typeof(EnumNGUIWindow)))
        {
            Transform t = this.GetWindow(window);
            if (t != null)
            {
                windowManager.Add(new NGUIWindow { Id = window.ToString(), WindowTransform = t });
            }
        }
    }

    public Transform GetWindow(EnumNGUIWindow _window)
    {
        return base.transform.Find(_window.ToString());
    }
}
