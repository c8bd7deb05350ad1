/*
 * Tests main-menu windows: the version-check dialog's help link and OK button, the New Game pages,
 * saving options and starting the server on a real loopback port, and the message box shown when
 * that port is already taken. FreePort gives each server test a port that was unused when it was
 * checked, and the tests stop their listeners afterwards.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

public class MainMenuTests : TestHost
{
    /// <summary>
    /// Port 0 makes the OS pick an unused port. The probe stops at once, so the port is free but
    /// not held, and another listener could take it before the game binds it.
    /// </summary>
    private static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    [Fact]
    public void CheckingVersionOpensHelpAndGoesOnToTheTitleMenu()
    {
        this.Run("open CheckingVersion");
        Assert.True(this.host.Find("CheckingVersion/BtnOK").gameObject.activeSelf);
        Assert.Equal(Constants.cURLHelp, this.Get<NGuiButtonWWW>("CheckingVersion/HyperlinkURL").url);
        // Clicking the link prints its URL to standard output. Console.Out is swapped for a
        // StringWriter around the click to capture it, then put back.
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        this.Run("click CheckingVersion/HyperlinkURL");
        Console.SetOut(console);
        Assert.Contains(Constants.cURLHelp, printed.ToString());
        this.Run("click CheckingVersion/BtnOK");
        Assert.False(this.host.WindowManager.IsWindowOpen("CheckingVersion"));
        Assert.True(this.host.WindowManager.IsWindowOpen("TitleMenu"));
    }

    [Fact]
    public void NewGameSavesItsOptionsAndStartsTheServer()
    {
        Steam.Network.Port = FreePort();
        this.Run("open NewGame");
        // Prev on page 1 leaves page 1 showing, and two Next clicks end on page 2, so paging stops
        // at both ends.
        this.Run("click NewGame/Paging/PagePrevBtn");
        Assert.True(this.host.Find("NewGame/OptionsPanel/Page1").gameObject.activeSelf);
        this.Run("click NewGame/Paging/PageNextBtn");
        this.Run("click NewGame/Paging/PageNextBtn");
        Assert.True(this.host.Find("NewGame/OptionsPanel/Page2").gameObject.activeSelf);
        Assert.False(this.host.Find("NewGame/OptionsPanel/Page1").gameObject.activeSelf);
        this.Run("type NewGame/OptionsPanel/Page2/ServerPassword hunter2");
        this.Run("click NewGame/Paging/PagePrevBtn");
        this.Run("pick NewGame/OptionsPanel/Page1/GameMode GameModeCreative");
        // Start stores the password both in GamePrefs and on the network object, closes the
        // window, and opens a listener; the TCP connect proves the port is accepting connections.
        this.Run("click NewGame/StartButton");
        Assert.False(this.host.WindowManager.IsWindowOpen("NewGame"));
        Assert.Equal("hunter2", GamePrefs.GetString(EnumGamePrefs.ServerPassword));
        Assert.Equal("hunter2", Steam.Network.Password);
        using (TcpClient client = new TcpClient())
        {
            client.Connect(IPAddress.Loopback, Steam.Network.Port);
            Assert.True(client.Connected);
        }
        // After the save, GameMode's persistence is switched off so that later saves in other
        // tests do not write it.
        GamePrefs.Instance.Save();
        Assert.Contains("GameMode\tGameModeCreative", File.ReadAllText(Path.Combine(UnityEngine.PlayerPrefs.Folder, "prefs.txt")));
        GamePrefs.SetPersistent(EnumGamePrefs.GameMode, false);

        this.Run("open OptionsAudio");
        this.Run("open NewGame");
        // Defaults resets the form to GameModeSurvival with an empty password. Back returns to
        // TitleMenu and also closes OptionsAudio and OptionsSelect. The listener is stopped so the
        // port is released.
        this.Run("click NewGame/DefaultsButton");
        Assert.Equal("GameModeSurvival", this.Get<UIPopupList>("NewGame/OptionsPanel/Page1/GameMode").value);
        Assert.Equal(string.Empty, this.Get<UIInput>("NewGame/OptionsPanel/Page2/ServerPassword").value);
        this.Run("click NewGame/BackButton");
        Assert.True(this.host.WindowManager.IsWindowOpen("TitleMenu"));
        Assert.False(this.host.WindowManager.IsWindowOpen("OptionsAudio"));
        Assert.False(this.host.WindowManager.IsWindowOpen("OptionsSelect"));
        Steam.Network.Listener.Stop();
    }

    [Fact]
    public void ATakenPortShowsTheNetworkErrorInTheMessageBox()
    {
        // The port is taken before Start, so starting the server fails and the error name appears
        // in the message box. The finally block frees the port even if the commands throw.
        Steam.Network.Port = FreePort();
        TcpListener other = new TcpListener(IPAddress.Loopback, Steam.Network.Port);
        other.Start();
        try
        {
            this.Run("open NewGame");
            this.Run("click NewGame/StartButton");
        }
        finally
        {
            other.Stop();
        }
        Assert.True(this.host.WindowManager.IsWindowOpen(XUiC_MessageBoxWindowGroup.ID));
        Assert.Equal("Network Error", this.Text("messagebox/title"));
        Assert.Contains("CreateSocketOrThreadFailure", this.Text("messagebox/text"));
    }
}
