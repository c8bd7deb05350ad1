/// <summary>
/// Keeps a multicast handler list and one stored parameter; HandleEvent calls every subscribed
/// handler with that parameter, or does nothing while none is subscribed.
/// </summary>
public delegate void ToolTipEventHandler(object _parameter);

public class ToolTipEvent
{
    private ToolTipEventHandler listeners;

    private object parameter;

    public event ToolTipEventHandler EventHandler
    {
        add
        {
            this.listeners += value;
        }
        remove
        {
            this.listeners -= value;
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
        // Removing the last handler leaves the list null, hence the check.
        if (this.listeners != null)
        {
            this.listeners(this.Parameter);
        }
    }
}
