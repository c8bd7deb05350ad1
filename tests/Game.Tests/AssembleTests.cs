/*
 * Tests the assemble window opened by the host's "assemble 2" command on bag slot 2. It checks the
 * label bindings, the 3D item preview rendered to a texture, swapping the stack while the window
 * is open, an empty stack, and how the window group affects other windows when it opens and
 * closes. RenderSystem reads the window's private renderTextureSystem field by reflection. Binding
 * queries the window's binding values directly instead of reading labels.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class AssembleTests : TestHost
{
    private XUiC_AssembleWindow Window
    {
        get { return (XUiC_AssembleWindow)this.host.Xui.GetChildByType<XUiC_AssembleWindow>(); }
    }

    /// <summary>
    /// The private field is looked up by its name string, so renaming the field breaks these tests
    /// when they run, not when they compile.
    /// </summary>
    private RenderTextureSystem RenderSystem
    {
        get { return (RenderTextureSystem)typeof(XUiC_AssembleWindow).GetField("renderTextureSystem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.Window); }
    }

    /// <summary>
    /// Asserting GetBindingValue's result makes the test fail unless the window produced a value
    /// for the field, instead of quietly returning null.
    /// </summary>
    private string Binding(string _field)
    {
        string value = null;
        Assert.True(this.Window.GetBindingValue(ref value, new BindingItem { FieldName = _field }));
        return value;
    }

    [Fact]
    public void AssembleWindowShowsTheItemsPreviewAndBindings()
    {
        // For the pistol, a quality of 250 is shown in the colour 199,199,44,255 and the
        // durability as 0.75. Opening the window also opens the backpack.
        this.Run("assemble 2");
        Assert.Equal("gunPistol", this.Text("assemble/window/lblitemicon"));
        Assert.Equal("Pistol", this.Text("assemble/window/lblitemname"));
        Assert.Equal("199,199,44,255", this.Text("assemble/window/lblitemqualitycolor"));
        Assert.Equal("0.75", this.Text("assemble/window/lbldurabilityvalue"));
        Assert.Equal("250", this.Text("assemble/window/lblitemquality"));
        Assert.Equal("Assemble", this.Text("assemble/window/lblwindowtitlelabel"));
        GameObject parent = this.RenderSystem.ParentGO;
        Assert.Equal("Items/Weapons/Pistol", this.RenderSystem.TargetGO.name);
        Assert.Same(this.RenderSystem.RenderTexture, this.Get<UITexture>("assemble/window/itemPreview").mainTexture);
        Assert.True(this.host.WindowManager.IsWindowOpen("backpack"));

        // Assigning ItemStack swaps the previewed model and icon while keeping the same ParentGO,
        // so the render setup is not rebuilt for each item.
        this.Window.ItemStack = this.host.Player.bag.GetSlots()[3];
        Assert.Same(parent, this.RenderSystem.ParentGO);
        Assert.Equal("Items/Weapons/HuntingRifle", this.RenderSystem.TargetGO.name);
        Assert.Equal("gunHuntingRifleEngraved", this.Text("assemble/window/lblitemicon"));

        this.Run("assemble 2");
        Assert.Equal("Pistol", this.Text("assemble/window/lblitemname"));
        Assert.Same(this.RenderSystem.RenderTexture, this.Get<UITexture>("assemble/window/itemPreview").mainTexture);
        parent = this.RenderSystem.ParentGO;
        // Closing the assemble window here also closes OptionsAudio, which was opened after it.
        // Assert.False(parent) relies on UnityEngine.Object's bool conversion, which is false once
        // the object has been destroyed.
        this.Run("open OptionsAudio");
        this.Run("press assemble/window/closeButton");
        Assert.False(this.host.WindowManager.IsWindowOpen("OptionsAudio"));
        Assert.False(this.host.WindowManager.IsWindowOpen(XUiC_AssembleWindowGroup.ID));
        Assert.False(parent);
    }

    [Fact]
    public void AnEmptyStackBindsEmptyTextsAndDefaults()
    {
        this.Run("assemble 2");
        // An empty stack gets an unnamed GameObject, which Unity calls "New Game Object", as its
        // preview target. Its bindings come out empty, white or "0".
        this.Window.ItemStack = ItemStack.Empty.Clone();
        Assert.Equal("New Game Object", this.RenderSystem.TargetGO.name);
        Assert.Equal(string.Empty, this.Binding(A.VX.HH(264453)));
        Assert.Equal(string.Empty, this.Binding(A.VX.HH(264470)));
        Assert.Equal("255,255,255,255", this.Binding(A.VX.HH(264487)));
        Assert.Equal("0", this.Binding(A.VX.HH(264520)));
        Assert.Equal("0", this.Binding(A.VX.HH(264551)));
        // Qualities 200 and 299 share a colour while 199 differs, so 199 and 200 sit on opposite
        // sides of a colour boundary.
        Assert.Equal(QualityInfo.GetQualityColor(200).ToString(), QualityInfo.GetQualityColor(299).ToString());
        Assert.NotEqual(QualityInfo.GetQualityColor(199).ToString(), QualityInfo.GetQualityColor(200).ToString());
    }

    [Fact]
    public void AssembleGroupOpensWithTheItemAndOpensCraftingAfterClose()
    {
        // The window opened first is closed by the assemble group, and the item's bag slot
        // controller becomes selected.
        this.host.WindowManager.Open(A.VX.HH(201297), false, false, true);
        this.Run("assemble 2");
        Assert.Equal("Pistol Grip", this.Text("assemble/parts/slot1"));
        Assert.Equal(string.Empty, this.Text("assemble/parts/slot3"));
        Assert.Equal("ASSEMBLE", this.Text("assemble/header/lblWindowName"));
        Assert.False(this.host.WindowManager.IsWindowOpen(A.VX.HH(201297)));
        Assert.True(this.host.BagSlotControllers[2].Selected);
        Assert.Same(this.Window, ((XUiC_ItemPartStackGrid)this.host.Xui.GetChildByType<XUiC_ItemPartStackGrid>()).AssembleWindow);

        // Closing clears the current item and its controller. Crafting opens only after one more
        // frame, not inside Close, and the window selector ends up with OverrideClose set.
        this.host.WindowManager.Close(XUiC_AssembleWindowGroup.ID);
        Assert.Null(this.host.Xui.AssembleItem.CurrentItem);
        Assert.Null(this.host.Xui.AssembleItem.CurrentItemStackController);
        Assert.False(this.host.WindowManager.IsWindowOpen("crafting"));
        Lifecycle.Frame();
        Assert.True(this.host.WindowManager.IsWindowOpen("crafting"));
        Assert.True(((XUiC_WindowSelector)this.host.Xui.GetChildByType<XUiC_WindowSelector>()).OverrideClose);
    }
}
