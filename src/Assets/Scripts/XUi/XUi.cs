/*
 * The root of the XUi: it owns the window groups and shared state such as the selected archetype,
 * the item being assembled and the global opacities. Each frame, Update ticks the controller tree
 * of every group that is showing or that asks to always update, passing the real time elapsed.
 * XUiWindowGroup adapts a group to GUIWindow: it shows or hides the controller's view and can open
 * the "backpack" window beside it.
 */
using System.Collections.Generic;
using UnityEngine;

public class XUi : MonoBehaviour
{
    public readonly List<XUiWindowGroup> WindowGroups = new List<XUiWindowGroup>();

    public Archetype selectedArchetype;

    public XUiM_AssembleItem AssembleItem = new XUiM_AssembleItem();

    public float BackgroundGlobalOpacity = 1f;

    public float ForegroundGlobalOpacity = 1f;

    public LocalPlayerUI playerUI
    {
        get { return base.GetComponent<LocalPlayerUI>(); }
    }

    // A controller of that type in any of the window groups.
    public XUiController GetChildByType<T>() where T : XUiController
    {
        foreach (XUiWindowGroup group in this.WindowGroups)
        {
            // A group's root controller is checked before its descendants, and groups are searched
            // in list order.
            XUiController c = group.Controller is T ? group.Controller : group.Controller.GetChildByType<T>();
            if (c != null)
            {
                return c;
            }
        }
        return null;
    }

    private float lastUpdate;

    protected void Update()
    {
        // Uses real time, unaffected by time scale. lastUpdate starts at 0, so the first frame's
        // dt is the whole time since startup: 12.5 s if the first Update runs then.
        float dt = UnityEngine.Time.realtimeSinceStartup - this.lastUpdate;
        this.lastUpdate = UnityEngine.Time.realtimeSinceStartup;
        // Iterates a snapshot, so a controller may add or remove groups during its update.
        foreach (XUiWindowGroup group in this.WindowGroups.ToArray())
        {
            if (group.isShowing || group.Controller.AlwaysUpdate())
            {
                group.Controller.Update(dt);
            }
        }
    }
}

public class XUiWindowGroup : GUIWindow
{
    public XUiController Controller;

    public override void OnOpen()
    {
        if (this.Controller.ViewComponent.UiTransform != null)
        {
            this.Controller.ViewComponent.UiTransform.gameObject.SetActive(true);
        }
        this.Controller.OnOpen();
        if (this.Controller.OpenBackpackOnOpen())
        {
            // The backpack is opened non-modally and without closing other windows, through the
            // manager found on this XUi's LocalPlayerUI.
            this.Controller.xui.playerUI.windowManager.Open("backpack", false, false, false);
        }
    }

    public override void OnClose()
    {
        // The controller hears OnClose while its view is still active, mirroring OnOpen, where the
        // view is activated first.
        this.Controller.OnClose();
        if (this.Controller.ViewComponent.UiTransform != null)
        {
            this.Controller.ViewComponent.UiTransform.gameObject.SetActive(false);
        }
    }
}
