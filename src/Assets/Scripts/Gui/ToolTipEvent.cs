using System;

public delegate void ToolTipEventHandler(object _parameter);

public class ToolTipEvent
{
    private ToolTipEventHandler listeners;

    private object parameter;

    public ToolTipEvent()
    {
    }

    public event ToolTipEventHandler EventHandler
    {
        add
        {
            this.listeners = (ToolTipEventHandler)Delegate.Combine(this.listeners, value);
        }
        remove
        {
            this.listeners = (ToolTipEventHandler)Delegate.Remove(this.listeners, value);
        }
    }

    public object Parameter
    {
        get
        {
            return this.parameter;
        }
        set
        {
            this.parameter = value;
        }
    }

    public void HandleEvent()
    {
        if (this.listeners != null)
        {
            this.listeners(this.Parameter);
        }
    }
}
