/*
 * Opens the title menu modally, closing every other open window.
 */
using UnityEngine;

public class MainMenuMono : MonoBehaviour
{
    public void CheckLogin()
    {
        base.GetComponent<GUIWindowManager>().Open(EnumNGUIWindow.TitleMenu.ToString(), true, false, true);
    }
}
