/*
 * NGUI sends OnClick and OnHover messages to button objects. The handler forwards each one,
 * together with its own transform, to the delegate set in code, and does nothing while that
 * delegate is unset. NGuiButtonWWW opens its url through Application.OpenURL.
 */
using UnityEngine;

public interface INGuiButtonOnClick
{
    void NGuiButtonOnClick(Transform _t);
}

public interface INGuiButtonOnHover
{
    void NGuiButtonOnHover(Transform _t, bool _isOver);
}

public class NGuiButtonOnClickHandler : MonoBehaviour
{
    public INGuiButtonOnClick OnClickDelegate;

    public INGuiButtonOnHover OnHoverDelegate;

    protected void OnClick()
    {
        if (this.OnClickDelegate != null)
        {
            this.OnClickDelegate.NGuiButtonOnClick(base.transform);
        }
    }

    protected void OnHover(bool _isOver)
    {
        if (this.OnHoverDelegate != null)
        {
            this.OnHoverDelegate.NGuiButtonOnHover(base.transform, _isOver);
        }
    }
}

public class NGuiButtonWWW : MonoBehaviour
{
    public string url;

    protected void OnClick()
    {
        Application.OpenURL(this.url);
    }
}
