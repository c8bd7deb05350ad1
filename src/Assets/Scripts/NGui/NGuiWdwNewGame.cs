/*
 * Wires the new-game window's buttons to this handler and turns their clicks into actions. Start
 * closes the window, marks the game mode preference persistent, saves the option panel, prepares
 * weather and starts network servers with the stored password. Any connection error is reported in
 * a message box. Back returns to the title menu, Defaults resets the options, and the page buttons
 * page through the option panel. While open, the window is registered as a game-preferences
 * listener.
 */
using Steam;
using UnityEngine;

public class NGuiWdwNewGame : MonoBehaviour, IGamePrefsChangedListener, INGuiButtonOnClick
{
    private GUIWindowManager gui;

    private Transform startButton;

    private Transform backButton;

    private Transform defaultsButton;

    private Transform optionsPanel;

    private MonoGameOptionPanel gameOptions;

    private Transform prevButton;

    private Transform nextButton;

    private NGuiListWorlds worldList;

    private UIInput serverName;

    private UICheckbox chkClassic;

    private UICheckbox chkAllowCheats;

    private UICheckbox chkSpawnNearFriends;

    private UILabel tipHeaderText;

    private UILabel tipContentText;

    private bool firstTimeInMenu = true;

    protected void Awake()
    {
        this.gui = base.GetComponentInParent<GUIWindowManager>();
        NGUIWindowManager nguiWindowManager = base.GetComponentInParent<NGUIWindowManager>();
        Transform window = nguiWindowManager.GetWindow(EnumNGUIWindow.NewGame);
        this.startButton = window.Find("StartButton");
        // Each button is optional; a missing child is skipped and simply never reports clicks.
        if (this.startButton)
        {
            this.startButton.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
        }
        this.backButton = window.Find("BackButton");
        if (this.backButton)
        {
            this.backButton.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
        }
        this.defaultsButton = window.Find("DefaultsButton");
        if (this.defaultsButton)
        {
            this.defaultsButton.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
        }
        this.optionsPanel = window.Find("OptionsPanel");
        if (this.optionsPanel)
        {
            this.gameOptions = this.optionsPanel.GetComponent<MonoGameOptionPanel>();
        }
        // The page buttons are looked up with FindInChilds rather than a direct child Find.
        this.prevButton = window.FindInChilds("PagePrevBtn", false);
        if (this.prevButton)
        {
            this.prevButton.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
        }
        this.nextButton = window.FindInChilds("PageNextBtn", false);
        if (this.nextButton)
        {
            this.nextButton.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
        }
    }

    private void SetMenu()
    {
    }

    protected void OnEnable()
    {
        if (!this.firstTimeInMenu)
        {
            this.SetMenu();
        }
    }

    protected void OnOpen()
    {
        // Paired with OnClose so the listener is removed again when the window closes.
        GamePrefs.AddChangeListener(this);
    }

    protected void OnClose()
    {
        GamePrefs.RemoveChangeListener(this);
    }

    public void NGuiButtonOnClick(Transform _t)
    {
        // Start counts only while its object is active; a click on an inactive Start button falls
        // into the else branch, matches none of the other buttons and does nothing.
        if (this.startButton.gameObject.activeSelf && _t == this.startButton)
        {
            // The window is closed and options saved before the servers start, and the password is
            // read from GamePrefs at that moment.
            this.gui.Close(EnumNGUIWindow.NewGame.ToString());
            GamePrefs.SetPersistent(EnumGamePrefs.GameMode, true);
            this.gameOptions.SaveGameOptions();
            WeatherManager.InitForNewGame();
            NetworkConnectionError networkConnectionError = Steam.Network.StartServers(GamePrefs.GetString(EnumGamePrefs.ServerPassword));
            // Any result other than NoError is shown through the message-box window group.
            if (networkConnectionError != NetworkConnectionError.NoError)
            {
                XUiWindowGroup xUiWindowGroup = (XUiWindowGroup)this.gui.GetWindow(XUiC_MessageBoxWindowGroup.ID);
                (xUiWindowGroup.Controller as XUiC_MessageBoxWindowGroup).ShowNetworkError(networkConnectionError);
            }
        }
        else
        {
            if (_t == this.backButton)
            {
                this.gui.Close(EnumNGUIWindow.NewGame.ToString());
                // Back replaces this window with the title menu.
                this.gui.Open(EnumNGUIWindow.TitleMenu.ToString(), true, false, true);
                return;
            }
            if (_t == this.defaultsButton)
            {
                this.gameOptions.ResetToDefaults();
                return;
            }
            if (_t == this.prevButton)
            {
                this.gameOptions.PreviousPage();
                return;
            }
            if (_t == this.nextButton)
            {
                this.gameOptions.NextPage();
                return;
            }
        }
    }

    public void OnListSelected()
    {
    }

    public void OnGamePrefChanged(EnumGamePrefs _gamePrefEnum)
    {
    }

    private void RefreshInfo()
    {
    }
}
