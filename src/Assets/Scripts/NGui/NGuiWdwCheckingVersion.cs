/*
 * Runs the version-check window in the main menu: Awake finds its OK button, a help link and a
 * change-log label under the CheckingVersion window and wires OK to this class. Clicking OK closes
 * the window and calls the menu's CheckLogin.
 */
using UnityEngine;

public class NGuiWdwCheckingVersion : MonoBehaviour, INGuiButtonOnClick
{
    private GUIWindowManager windowManager;
    private Transform btnOK;
    private Transform hyperlinkURL;
    private UILabel lblChangeLog;
    private MainMenuMono _MainMenu;

    protected void Awake()
    {
        _MainMenu = GetComponentInParent<MainMenuMono>();
        windowManager = GetComponentInParent<GUIWindowManager>();
        NGUIWindowManager nguimng = GetComponentInParent<NGUIWindowManager>();
        Transform windowTransform = nguimng.GetWindow(EnumNGUIWindow.CheckingVersion);

        btnOK = windowTransform.Find("BtnOK");
        if (btnOK)
        {
            btnOK.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
        }

        hyperlinkURL = windowTransform.Find("HyperlinkURL");
        if (hyperlinkURL)
        {
            hyperlinkURL.GetComponent<NGuiButtonWWW>().url = Constants.cURLHelp;
        }

        // No null check here, so a missing "lblChangeLog" child throws.
        lblChangeLog = windowTransform.Find("lblChangeLog").GetComponent<UILabel>();
    }

    protected void Update()
    {
    }

    protected void OnEnable()
    {
        btnOK.gameObject.SetActive(true);
    }

    protected void OnOpen()
    {
    }

    protected void OnClose()
    {
    }

    public void NGuiButtonOnClick(Transform _t)
    {
        // Clicks do nothing without a MainMenuMono parent, and act only while OK is active.
        if (_MainMenu == null) return;
        if (btnOK.gameObject.activeSelf)
        {
            if (_t == btnOK)
            {
                windowManager.Close(EnumNGUIWindow.CheckingVersion.ToString());
                _MainMenu.CheckLogin();
            }
        }
    }
}
