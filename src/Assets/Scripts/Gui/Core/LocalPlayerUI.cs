/*
 * Every LocalPlayerUI adds itself to a shared static list on Awake and removes itself on
 * OnDestroy. GetUIForPlayer returns the first entry whose player matches, or null. windowManager
 * and xui are looked up on the same object at each access.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalPlayerUI : MonoBehaviour
{
    private static readonly List<LocalPlayerUI> playerUIs = new List<LocalPlayerUI>();

    public UICamera uiCamera;

    public bool isPrimaryUI = true;

    public int playerIndex;

    public EntityPlayerLocal entityPlayer;

    public GUIWindowManager windowManager
    {
        get { return base.GetComponent<GUIWindowManager>(); }
    }

    public XUi xui
    {
        get { return base.GetComponent<XUi>(); }
    }

    protected void Awake()
    {
        LocalPlayerUI.playerUIs.Add(this);
    }

    protected void OnDestroy()
    {
        LocalPlayerUI.playerUIs.Remove(this);
    }

    public static LocalPlayerUI GetUIForPlayer(EntityPlayerLocal _player)
    {
        return LocalPlayerUI.playerUIs.Find(ui => ui.entityPlayer == _player);
    }
}
