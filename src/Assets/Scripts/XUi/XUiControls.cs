/*
 * Selector controls step an index round a fixed count when one of two child controls is pressed,
 * then report the new index through an event. The slot and layer selectors only set a different
 * count in their constructors and raise their own event in place of the base one. The colour
 * picker hooks every child at Init and turns the pressed child's view ID into its selected colour.
 */
using System;
using UnityEngine;

// Steps its index with a press on its "back" or "forward" child, going round at the ends.
public class XUiC_Selector : XUiController
{
    public int Count = 3;

    public int SelectedIndex;

    public event Action<int> OnSelectedIndexChanged;

    public override void Init()
    {
        base.Init();
        this.GetChildById("back").OnPress += (_sender, _e) => this.Step(-1);
        this.GetChildById("forward").OnPress += (_sender, _e) => this.Step(1);
    }

    private void Step(int _delta)
    {
        // Count is added before the remainder because C#'s % keeps the sign of a negative sum.
        // With Count 3, index 0 and delta -1 gives (0 - 1 + 3) % 3 = 2, and index 2 with delta 1
        // gives 0. Count must not be 0.
        this.SelectedIndex = (this.SelectedIndex + _delta + this.Count) % this.Count;
        this.SelectionChanged(this.SelectedIndex);
    }

    protected virtual void SelectionChanged(int _index)
    {
        if (this.OnSelectedIndexChanged != null)
        {
            this.OnSelectedIndexChanged(_index);
        }
    }
}

public class XUiC_SlotSelector : XUiC_Selector
{
    public event Action<int> OnSelectedSlotChanged;

    public XUiC_SlotSelector()
    {
        this.Count = 8;
    }

    /// <summary>
    /// Base is not called, so this raises only OnSelectedSlotChanged, and OnSelectedIndexChanged
    /// stays silent for this class.
    /// </summary>
    protected override void SelectionChanged(int _index)
    {
        if (this.OnSelectedSlotChanged != null)
        {
            this.OnSelectedSlotChanged(_index);
        }
    }
}

public class XUiC_LayerSelector : XUiC_Selector
{
    public event Action<int> OnSelectedLayerChanged;

    public XUiC_LayerSelector()
    {
        this.Count = 4;
    }

    protected override void SelectionChanged(int _index)
    {
        if (this.OnSelectedLayerChanged != null)
        {
            this.OnSelectedLayerChanged(_index);
        }
    }
}

// Its swatch children are named by their colour, "r,g,b,a"; a press on one picks that colour.
public class XUiC_ColorPicker : XUiController
{
    public Color SelectedColor;

    public event Action<Color> OnSelectedColorChanged;

    public override void Init()
    {
        base.Init();
        foreach (XUiController swatch in this.Children)
        {
            swatch.OnPress += this.OnSwatchPressed;
        }
    }

    private void OnSwatchPressed(XUiController _sender, OnPressEventArgs _e)
    {
        // This runs on every press, even of the swatch already chosen, so the event can repeat the
        // same colour.
        this.SelectedColor = Utils.ParseColor32(_sender.ViewComponent.ID);
        if (this.OnSelectedColorChanged != null)
        {
            this.OnSelectedColorChanged(this.SelectedColor);
        }
    }
}
