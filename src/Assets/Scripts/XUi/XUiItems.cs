/*
 * Small XUi controllers and models around item assembly and window handling: a holder for the item
 * being assembled, a selectable stack slot, a grid of part names, a header setter, the opening of
 * the window selector and a message box that reports network errors.
 */
using UnityEngine;

public class XUiM_AssembleItem
{
    public ItemStack CurrentItem;

    public XUiC_ItemStack CurrentItemStackController;
}

public class XUiC_ItemStack : XUiController
{
    public bool Selected;
}

// Shows one part a slot child, by name; the slots past the parts are empty.
public class XUiC_ItemPartStackGrid : XUiController
{
    public ItemStack CurrentItem;

    public XUiC_AssembleWindow AssembleWindow;

    public void SetParts(ItemValue[] _parts)
    {
        // Loops over the children, not the parts: parts beyond the child count are not shown, and
        // a part whose type has no registered class shows as empty text; each child's view must be
        // an XUiV_Label or the cast throws.
        for (int i = 0; i < this.Children.Count; i++)
        {
            ItemClass part = i < _parts.Length ? ItemClass.GetForId(_parts[i].type) : null;
            ((XUiV_Label)this.Children[i].ViewComponent).Text = part != null ? part.localizedName : string.Empty;
        }
    }
}

public class XUiC_WindowNonPagingHeader : XUiController
{
    public void SetHeader(string _text)
    {
        ((XUiV_Label)this.GetChildById("lblWindowName").ViewComponent).Text = _text;
    }
}

public class XUiC_WindowSelector : XUiController
{
    public const string WindowId = "windowpaging";

    public bool OverrideClose;

    // Opens the window selector and the named window.
    public static void OpenSelectorAndWindow(EntityPlayerLocal _localPlayer, string _windowName)
    {
        GUIWindowManager windowManager = LocalPlayerUI.GetUIForPlayer(_localPlayer).windowManager;
        // The selector is opened before the named window.
        windowManager.Open(XUiC_WindowSelector.WindowId, false, false, true);
        windowManager.Open(_windowName, false, false, true);
    }
}

public class XUiC_MessageBoxWindowGroup : XUiController
{
    public static string ID = "messagebox";

    public void ShowNetworkError(NetworkConnectionError _error)
    {
        ((XUiV_Label)this.GetChildById("title").ViewComponent).Text = Localization.Get("mmNetworkErrorTitle", string.Empty);
        ((XUiV_Label)this.GetChildById("text").ViewComponent).Text = string.Format(Localization.Get("mmNetworkErrorText", string.Empty), _error);
        // Opened only after both labels are filled; the error value is the first argument of the
        // localized format.
        this.xui.playerUI.windowManager.Open(XUiC_MessageBoxWindowGroup.ID, true, false, true);
    }
}
