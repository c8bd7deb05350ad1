/*
 * Views carry an ID, a transform and a binding. The label and texture views write their values to
 * the NGUI widget on that transform, which is looked up again at each access.
 */
using UnityEngine;

public class XUiView
{
    public string ID;

    public Transform UiTransform;

    public BindingItem Binding;

    public virtual void SetBindingValue(string _value)
    {
    }
}

public class XUiV_Label : XUiView
{
    public string Text
    {
        get { return this.UiTransform.GetComponent<UILabel>().text; }
        set { this.UiTransform.GetComponent<UILabel>().text = value; }
    }

    public override void SetBindingValue(string _value)
    {
        this.Text = _value;
    }
}

public class XUiV_Texture : XUiView
{
    public Vector2 Size;

    private Texture texture;

    public Texture Texture
    {
        get
        {
            return this.texture;
        }
        set
        {
            this.texture = value;
            // The widget gets the texture at once, but a change of Size shows only at the next
            // UpdateData or texture set.
            this.UpdateData();
        }
    }

    // Puts the view's size and texture on its widget.
    public void UpdateData()
    {
        UITexture widget = this.UiTransform.GetComponent<UITexture>();
        // Fractions are cut off, so a size of 99.7 gives 99.
        widget.width = (int)this.Size.x;
        widget.height = (int)this.Size.y;
        widget.mainTexture = this.texture;
    }
}
