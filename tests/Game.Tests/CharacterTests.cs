/*
 * Tests the character window: stat labels and fill sprites, the buff grid, per-slot protection
 * values, the tabs, the UMA preview baked into a mesh, undressing and dressing between equipment,
 * bag and toolbelt, and the 2D picture used when the player model is not UMA. BuffIcons counts the
 * children of the buff grid, so each check reads how many icons are shown at that moment.
 */
using UnityEngine;
using Xunit;

public class CharacterTests : TestHost
{
    private int BuffIcons()
    {
        return this.Get<UIGrid>("Character/Buffs").GetChildList().Count;
    }

    [Fact]
    public void CharacterWindowShowsStatsBuffsProtectionTabsAndPreview()
    {
        // The player's figures come through as level 5 with fill 0.25 and wellness "85/100" with
        // fill 0.85. The overall blunt protection reads 3, even though head and chest alone read
        // 20 and 17.
        this.Run("open Character");
        Assert.Equal("SURVIVOR", this.Text("Character/Stats/lblPlayerName"));
        Assert.Equal("57", this.Text("Character/Stats/lblZombieKillsValue"));
        Assert.Equal("6", this.Text("Character/Stats/lblKnownRecipes"));
        Assert.Equal("5", this.Text("Character/Stats/lblLevelValue"));
        Assert.Equal(0.25f, this.Get<UISprite>("Character/Stats/sprLevelPercentage").fillAmount);
        Assert.Equal("85/100", this.Text("Character/Stats/lblWellnessValue"));
        Assert.Equal(0.85f, this.Get<UISprite>("Character/Stats/sprWellnessPercentage").fillAmount);
        Assert.Equal(1, this.BuffIcons());
        Assert.Equal("20", this.Text("Character/wdwProtection/Head/Blunt"));
        Assert.Equal("17", this.Text("Character/wdwProtection/Chest/Blunt"));
        Assert.Equal("3", this.Text("Character/wdwProtection/Overall/Blunt"));

        // Switching tabs changes panel alpha (1 for shown, 0 for hidden), and the selected tab's
        // sprite takes its button's hover colour.
        this.Run("click Character/Tabs/btnClothing");
        Assert.Equal(1f, this.Get<UIPanel>("Character/wdwClothing").alpha);
        Assert.Equal(0f, this.Get<UIPanel>("Character/wdwProtection").alpha);
        Assert.Equal(this.Get<UIButton>("Character/Tabs/btnClothing").hover, this.Get<UISprite>("Character/Tabs/btnClothing").color);
        this.Run("hover Character/Tabs/btnProtection on");
        Assert.True(this.host.Find("Character/Tabs/btnProtection/NGuiBtnHighlight").gameObject.activeSelf);

        // The preview bakes the avatar into a mesh on layer 19, and the baked mesh has the same
        // vertex count as the avatar's renderer mesh, 12000.
        Transform baked = this.host.Find("UMACameraSet/uPreviewRenderBase/BakedMesh");
        Assert.Equal(19, baked.gameObject.layer);
        Assert.Equal(12000, baked.GetComponent<MeshFilter>().mesh.vertexCount);

        ((EModelUMA)this.host.Player.emodel).umaDynamicAvatar.umaData.myRenderer.sharedMesh.vertexCount = 9000;
        // After the source mesh drops to 9000 vertices, the rebake is checked only after two
        // frames. UMAData acts on a dirty flag only in its next Update, which is where it fires
        // OnCharacterUpdated.
        this.Run("click Character/Tabs/btnUndress");
        this.Run("frame 2");
        baked = this.host.Find("UMACameraSet/uPreviewRenderBase/BakedMesh");
        Assert.Equal(9000, baked.GetComponent<MeshFilter>().mesh.vertexCount);
    }

    [Fact]
    public void BuffsComeAndGoWithTheStats()
    {
        this.Run("open Character");
        // A 0.3 s bleeding buff adds a second icon. Once 0.5 s have passed it has expired, and one
        // visible, non-overridden buff with an icon remains.
        this.Run("buff Bleeding 0.3");
        Assert.Equal(2, this.BuffIcons());
        this.host.Wait(0.5f);
        Assert.Equal(1, this.BuffIcons());
        Assert.Single(this.host.Player.Stats.Buffs, b => !b.IsOverriden && b.Icon != null);
    }

    [Fact]
    public void UndressAndDressFromBagAndToolbelt()
    {
        EntityPlayerLocal player = this.host.Player;
        // Equipment indices are layer * 8 + slot, so each layer covers eight slot indices. This
        // gives the armour legs index used for both the favourite and the real equipment.
        int legs = (int)EquipmentSlotLayers.Armor * 8 + (int)EquipmentSlots.Legs;
        this.Run("open Character");
        this.Run("click Character/Tabs/btnFavorite");
        // Favourite equipment records what Dress puts back: the item of type 5 set here is
        // expected in the legs slot afterwards.
        player.favoriteEquipment.SetSlotItem(legs, new ItemValue(5), true);
        // Undress empties slot 24, moves its item (type 1) into bag slot 4, and drops head
        // protection to 0.
        this.Run("click Character/Tabs/btnUndress");
        Assert.True(player.equipment.GetSlotItem(24).IsEmpty());
        Assert.Equal("0", this.Text("Character/wdwProtection/Head/Blunt"));
        Assert.Equal(1, player.bag.GetSlots()[4].itemValue.type);

        // Dress fills slots 24, 27 and legs, drawing from both the bag and the toolbelt: bag slot
        // 4 and toolbelt item 0 are both empty afterwards.
        this.Run("click Character/Tabs/btnDress");
        Assert.Equal(1, player.equipment.GetSlotItem(24).type);
        Assert.Equal(2, player.equipment.GetSlotItem(27).type);
        Assert.Equal(5, player.equipment.GetSlotItem(legs).type);
        Assert.True(player.inventory.GetItem(0).IsEmpty());
        Assert.True(player.bag.GetSlots()[4].IsEmpty());
        Assert.Equal("20", this.Text("Character/wdwProtection/Head/Blunt"));
        Assert.Equal("10", this.Text("Character/wdwProtection/Legs/Blunt"));
    }

    [Fact]
    public void ReopeningRefreshesAndAnotherModelShowsItsPicture()
    {
        // With a plain EModelBase instead of a UMA model, the window shows a 2D picture chosen by
        // the model texture pref, here the female one.
        this.host.Player.emodel = this.host.Player.gameObject.AddComponent<EModelBase>();
        GamePrefs.Set(EnumGamePrefs.OptionsPlayerModelTexture, "Player/Textures/PlayerFemale");
        this.Run("open Character");
        Assert.True(this.host.Find("Character/Preview2D/PlayerFemale").gameObject.activeSelf);
        Assert.False(this.host.Find("Character/Preview2D/PlayerPreviewMale").gameObject.activeSelf);
        this.Run("close Character");
        // Died is changed while the window is closed, and the new value appears on reopening, so
        // the stats are rebound on each open. The pref is then reset to its default because
        // GamePrefs state is static and shared by all tests.
        this.host.Player.Died = 4;
        this.Run("open Character");
        Assert.Equal("4", this.Text("Character/Stats/lblLivesLostValue"));
        GamePrefs.Set(EnumGamePrefs.OptionsPlayerModelTexture, (string)GamePrefs.GetDefault(EnumGamePrefs.OptionsPlayerModelTexture));
    }
}
