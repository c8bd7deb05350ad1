/*
 * Copies the values of its popup and input controls into game prefs and resets those controls to
 * the pref defaults, moving between pages with the index clamped at both ends.
 */
using System;
using UnityEngine;

// The new game options: its child transforms are pages, one shown at a time; its controls (popups and inputs)
// are named after the game prefs they edit.
public class MonoGameOptionPanel : MonoBehaviour
{
    private int page;

    protected void Awake()
    {
        this.ShowPage(0);
    }

    public void PreviousPage()
    {
        this.ShowPage(Math.Max(this.page - 1, 0));
    }

    public void NextPage()
    {
        // On the last page NextPage shows the same page again.
        this.ShowPage(Math.Min(this.page + 1, base.transform.childCount - 1));
    }

    private void ShowPage(int _page)
    {
        this.page = _page;
        for (int i = 0; i < base.transform.childCount; i++)
        {
            base.transform.GetChild(i).gameObject.SetActive(i == _page);
        }
    }

    public void SaveGameOptions()
    {
        // Passing true includes controls on inactive pages, which matters because only one page is
        // active at a time.
        foreach (UIPopupList popup in base.GetComponentsInChildren<UIPopupList>(true))
        {
            // The text is converted to the pref's default type, so "2" stores the int 2 for an int
            // pref; non-numeric text for a number pref throws FormatException.
            GamePrefs.Set(MonoGameOptionPanel.PrefOf(popup), popup.value);
        }
        foreach (UIInput input in base.GetComponentsInChildren<UIInput>(true))
        {
            GamePrefs.Set(MonoGameOptionPanel.PrefOf(input), input.value);
        }
    }

    public void ResetToDefaults()
    {
        foreach (UIPopupList popup in base.GetComponentsInChildren<UIPopupList>(true))
        {
            // Each control must be named after a pref whose default is a string; any other pref's
            // boxed default fails this cast with InvalidCastException.
            popup.value = (string)GamePrefs.GetDefault(MonoGameOptionPanel.PrefOf(popup));
        }
        foreach (UIInput input in base.GetComponentsInChildren<UIInput>(true))
        {
            input.value = (string)GamePrefs.GetDefault(MonoGameOptionPanel.PrefOf(input));
        }
    }

    private static EnumGamePrefs PrefOf(Component _control)
    {
        // The name must match an enum member exactly, case included, or Enum.Parse throws
        // ArgumentException.
        return (EnumGamePrefs)Enum.Parse(typeof(EnumGamePrefs), _control.name);
    }
}

public class NGuiListWorlds : MonoBehaviour
{
}
