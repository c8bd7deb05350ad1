/*
 * Gives each test a fresh scene. The constructor points PlayerPrefs at a new temp folder, reloads
 * it, sets a 1024x768 windowed screen and resets audio and graphics options before building the
 * Host. Dispose unloads the scene and deletes that folder. Tests run one at a time because
 * PlayerPrefs.Folder and Screen are static.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh scene for each test, with its prefs in a folder of its own.
public abstract class TestHost : IDisposable
{
    protected readonly Host host;

    protected TestHost()
    {
        // The "N" format gives a GUID without hyphens, so each test gets its own folder name.
        PlayerPrefs.Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        PlayerPrefs.Reload();
        Screen.SetResolution(1024, 768, false);
        GameOptionsManager.ResetGameOptions(GameOptionsManager.ResetType.Audio);
        GameOptionsManager.ResetGameOptions(GameOptionsManager.ResetType.Graphics);
        this.host = new Host();
    }

    public void Dispose()
    {
        Lifecycle.UnloadScene();
        if (Directory.Exists(PlayerPrefs.Folder))
        {
            Directory.Delete(PlayerPrefs.Folder, true);
        }
    }

    protected string Run(string _line)
    {
        return string.Join("\n", this.host.Run(_line));
    }

    protected T Get<T>(string _path)
    {
        return this.host.Find(_path).GetComponent<T>();
    }

    protected string Text(string _path)
    {
        return this.Get<UILabel>(_path).text;
    }
}
