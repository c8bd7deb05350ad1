/*
 * Registers windows by Id and opens or closes them by name, keeping each window's isShowing and
 * isModal flags and calling its OnOpen and OnClose hooks. Opening a modal window can close all the
 * others first. Closing through the public Close can chain-open the window named in
 * openWindowOnClose, giving it the closed window's modality. NGUIWindow ties these hooks to
 * activating its scene object and sending it messages.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIWindow
{
    public string Id;

    /// <summary>
    /// Id of the window the public Close opens after this one closes; empty or null opens nothing.
    /// </summary>
    public string openWindowOnClose;

    public bool isModal;

    public bool isShowing;

    public virtual void OnOpen()
    {
    }

    public virtual void OnClose()
    {
    }
}

// An NGUI window: its object in the scene, shown while the window is open.
public class NGUIWindow : GUIWindow
{
    public Transform WindowTransform;

    public override void OnOpen()
    {
        this.WindowTransform.gameObject.SetActive(true);
        // Unity does not send messages to inactive objects, so the object is activated first;
        // OnClose below is sent before deactivating for the same reason.
        this.WindowTransform.gameObject.SendMessage("OnOpen");
    }

    public override void OnClose()
    {
        this.WindowTransform.gameObject.SendMessage("OnClose");
        this.WindowTransform.gameObject.SetActive(false);
    }
}

public class GUIWindowManager : MonoBehaviour
{
    private readonly Dictionary<string, GUIWindow> windows = new Dictionary<string, GUIWindow>();

    public void Add(GUIWindow _window)
    {
        // Adding a window with an Id already in use replaces the earlier window.
        this.windows[_window.Id] = _window;
    }

    public GUIWindow GetWindow(string _name)
    {
        GUIWindow window;
        return this.windows.TryGetValue(_name, out window) ? window : null;
    }

    public void Open(string _name, bool _bModal, bool _bIsNotEscClosable = false, bool _bCloseAllOpenWindows = true)
    {
        GUIWindow window = this.GetWindow(_name);
        if (window == null)
        {
            return;
        }
        // A modal window opened with _bCloseAllOpenWindows closes the others; a non-modal one opens beside them.
        if (_bModal && _bCloseAllOpenWindows)
        {
            // This runs before the isShowing check, so reopening an already open modal window
            // still closes every other window, and none of them chain-opens its successor.
            this.CloseAllOpenWindows(window);
        }
        // An already open window keeps its modality and gets no second OnOpen.
        if (window.isShowing)
        {
            return;
        }
        window.isModal = _bModal;
        window.isShowing = true;
        window.OnOpen();
    }

    public void Close(string _name)
    {
        this.Close(_name, true);
    }

    private bool Close(string _name, bool _openWindowOnClose)
    {
        GUIWindow window = this.GetWindow(_name);
        if (window == null || !window.isShowing)
        {
            return false;
        }
        // The flag is cleared before the hook runs, so the window already counts as closed inside
        // OnClose.
        window.isShowing = false;
        window.OnClose();
        if (_openWindowOnClose && !string.IsNullOrEmpty(window.openWindowOnClose))
        {
            // Opens the follower non-modally-closing: with _bCloseAllOpenWindows false it appears
            // beside the open windows. If A is modal and names B, closing A opens B as modal.
            this.Open(window.openWindowOnClose, window.isModal, false, false);
        }
        return true;
    }

    public bool IsWindowOpen(string _name)
    {
        GUIWindow window = this.GetWindow(_name);
        return window != null && window.isShowing;
    }

    public bool IsModalWindowOpen()
    {
        foreach (GUIWindow window in this.windows.Values)
        {
            if (window.isShowing && window.isModal)
            {
                return true;
            }
        }
        return false;
    }

    // Closes every open window but the one given; the windows to open on close stay closed.
    public bool CloseAllOpenWindows(GUIWindow _except)
    {
        bool closed = false;
        // Iterates a copy, so a hook that changes the window table during OnClose does not break
        // the enumeration.
        foreach (GUIWindow window in new List<GUIWindow>(this.windows.Values))
        {
            if (window != _except)
            {
                // "|=" does not short-circuit, so every window is visited; the result is true if
                // any one of them closed.
                closed |= this.Close(window.Id, false);
            }
        }
        return closed;
    }
}
