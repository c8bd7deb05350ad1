/*
 * Forms a tree of controllers, each paired with a view. Init, Update, OnOpen, OnClose and Cleanup
 * run on the node first, then recurse into its children in list order. A dirty controller
 * refreshes its bindings on its next Update by asking itself and then its ancestors for each bound
 * value. Input reaches a controller through Pressed, which raises OnPress, and through Dragged and
 * Scrolled, which call hooks that subclasses override.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void XUiEvent_OnPressEventHandler(XUiController _sender, OnPressEventArgs _e);

public class OnPressEventArgs : EventArgs
{
}

public class OnDragEventArgs : EventArgs
{
    public Vector2 MousePositionDelta;
}

public class OnScrollEventArgs : EventArgs
{
    public float Delta;
}

public class BindingItem
{
    public string FieldName;
}

public class XUiController
{
    public XUi xui;

    public XUiWindowGroup windowGroup;

    public XUiController Parent;

    public List<XUiController> Children = new List<XUiController>();

    public XUiView ViewComponent = new XUiView();

    /// <summary>
    /// Set directly or through SetAllChildrenDirty; RefreshBindings clears it.
    /// </summary>
    public bool IsDirty;

    public event XUiEvent_OnPressEventHandler OnPress;

    public virtual void Init()
    {
        foreach (XUiController child in this.Children)
        {
            child.Init();
        }
    }

    // A controller made dirty shows its bindings anew on its next update.
    public virtual void Update(float _dt)
    {
        if (this.IsDirty)
        {
            // RefreshBindings also refreshes every child and clears their flags, so a dirty parent
            // re-shows its whole subtree and the children's own updates below find nothing left to
            // refresh.
            this.RefreshBindings(false);
        }
        foreach (XUiController child in this.Children)
        {
            child.Update(_dt);
        }
    }

    public virtual void OnOpen()
    {
        foreach (XUiController child in this.Children)
        {
            child.OnOpen();
        }
    }

    public virtual void OnClose()
    {
        foreach (XUiController child in this.Children)
        {
            child.OnClose();
        }
    }

    public virtual void Cleanup()
    {
        foreach (XUiController child in this.Children)
        {
            child.Cleanup();
        }
    }

    public virtual bool AlwaysUpdate()
    {
        return false;
    }

    /// <summary>
    /// Returning true claims the binding and stops the search up the parent chain; _value starts
    /// empty.
    /// </summary>
    public virtual bool GetBindingValue(ref string _value, BindingItem _binding)
    {
        return false;
    }

    public virtual bool OpenBackpackOnOpen()
    {
        return false;
    }

    protected virtual void OnDragged(OnDragEventArgs _e)
    {
    }

    protected virtual void OnScrolled(OnScrollEventArgs _e)
    {
    }

    // The input that the XUi views deliver to their controller.
    public void Pressed()
    {
        if (this.OnPress != null)
        {
            // With no subscribers the event is null and nothing happens; the arguments carry no
            // data.
            this.OnPress(this, new OnPressEventArgs());
        }
    }

    public void Dragged(OnDragEventArgs _e)
    {
        this.OnDragged(_e);
    }

    public void Scrolled(OnScrollEventArgs _e)
    {
        this.OnScrolled(_e);
    }

    public XUiController GetChildById(string _id)
    {
        foreach (XUiController child in this.Children)
        {
            // Depth-first: each child's ID is compared before its descendants, and the controller
            // itself is never compared.
            if (child.ViewComponent.ID == _id)
            {
                return child;
            }
            XUiController found = child.GetChildById(_id);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public XUiController GetChildByType<T>() where T : XUiController
    {
        foreach (XUiController child in this.Children)
        {
            // "is" also matches subclasses of T, and the controller itself is not tested.
            if (child is T)
            {
                return child;
            }
            XUiController found = child.GetChildByType<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public void SetAllChildrenDirty()
    {
        this.IsDirty = true;
        foreach (XUiController child in this.Children)
        {
            child.SetAllChildrenDirty();
        }
    }

    // Asks the controllers, from the view's own up, for each bound view's value and shows it.
    public void RefreshBindings(bool _forceAll)
    {
        // The flag is cleared before the values are asked for, so a controller that marks itself
        // dirty during the refresh stays dirty for the next update.
        this.IsDirty = false;
        BindingItem binding = this.ViewComponent.Binding;
        if (binding != null)
        {
            string value = string.Empty;
            // If the view's own controller returns false and its parent returns true with "42",
            // the view shows "42". If no controller up the chain answers, the view keeps its old
            // value.
            for (XUiController c = this; c != null; c = c.Parent)
            {
                if (c.GetBindingValue(ref value, binding))
                {
                    this.ViewComponent.SetBindingValue(value);
                    break;
                }
            }
        }
        // Children are refreshed whether or not they are dirty.
        foreach (XUiController child in this.Children)
        {
            child.RefreshBindings(_forceAll);
        }
    }
}
