/*
 * Drives the archetype editor through the host's text commands and checks that the slot, texture
 * and layer selectors decide which colour the picker shows and which archetype field a picked
 * colour is written back to. The preview is also covered: panning, moving the light, zooming,
 * reloading archetypes.xml from disk, toggling clothes, DNA edits and teardown on close. A nested
 * subclass reaches getColorFromString so that colour strings can be parsed directly. The last test
 * reads archetypes from XML, checks that Clone does not share colour arrays, and loads a small
 * file that has an XML comment inside an archetype.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ArchetypeTests : TestHost
{
    /// <summary>
    /// Deriving from the window group lets the test call getColorFromString. Parse passes three
    /// distinct fallback colours, (1,2,3), (4,5,6) and (7,8,9), so the parse test can see which
    /// argument each keyword picks: "hair" gives the first, "eye" the second and "skin" the third.
    /// </summary>
    private class ColorStrings : XUiC_ArchetypesWindowGroup
    {
        public static Color Parse(string _color)
        {
            return getColorFromString(_color, new Color32(1, 2, 3, 255), new Color32(4, 5, 6, 255), new Color32(7, 8, 9, 255));
        }
    }

    /// <summary>
    /// The window is looked up in the Xui tree on every access rather than cached, so it always
    /// reflects the instance currently in the tree.
    /// </summary>
    private XUiC_ArchetypePreviewWindow Preview
    {
        get { return (XUiC_ArchetypePreviewWindow)this.host.Xui.GetChildByType<XUiC_ArchetypePreviewWindow>(); }
    }

    /// <summary>
    /// Colours are compared through ToString in these tests, so two colours match when their
    /// formatted channel values match.
    /// </summary>
    private Color32 Picked
    {
        get { return ((XUiC_ColorPicker)this.host.Xui.GetChildByType<XUiC_ColorPicker>()).SelectedColor; }
    }

    [Fact]
    public void ArchetypeEditorFollowsTheSelectorsAndWritesPickedColours()
    {
        // On opening, the editor selects the archetype named after the current profile. The first
        // entry shown is the head slot with its diffuse texture, and the picker holds the
        // archetype's skin colour.
        this.Run("open archetypes");
        Archetype archetype = this.host.Xui.selectedArchetype;
        Assert.Equal(ProfileSDF.CurrentProfileName(), archetype.Name);
        Assert.Equal("A.ArchetypePreviewWindowVariant", this.Preview.GetType().FullName);
        Assert.Equal("MaleHead", this.Text("archetypes/slotName"));
        Assert.Equal("MaleHead_Diffuse", this.Text("archetypes/textureName"));
        Assert.Equal(((Color32)archetype.SkinColor).ToString(), this.Picked.ToString());
        // Moving the texture selector forward within the same slot switches the picker to
        // HairColor. The colour shown follows the selected texture, not only the slot.
        this.Run("press archetypes/textureSelector/forward");
        Assert.Equal("MaleHair_Diffuse", this.Text("archetypes/textureName"));
        Assert.Equal(((Color32)archetype.HairColor).ToString(), this.Picked.ToString());
        // The picked colour lands in HairColor because the hair texture is current. It also sets
        // HasChanges, and the preview keeps the very same archetype object.
        this.Run("press archetypes/colorPicker/200,30,30,255");
        Assert.Equal(new Color32(200, 30, 30, 255).ToString(), ((Color32)archetype.HairColor).ToString());
        Assert.True(archetype.HasChanges);
        Assert.Same(archetype, this.Preview.archetypePreview.Previewed);

        // This goes back one texture and five slots, then moves forward one layer, which ends on
        // ShirtPlaid. Its picker colour (140,42,42) is what "#8C2A2A" parses to in the colour
        // test, not one of the archetype's skin, hair or eye fields.
        this.Run("press archetypes/textureSelector/back");
        this.Run("press archetypes/slotSelector/back");
        this.Run("press archetypes/slotSelector/back");
        this.Run("press archetypes/slotSelector/back");
        this.Run("press archetypes/slotSelector/back");
        this.Run("press archetypes/slotSelector/back");
        this.Run("press archetypes/layerSelector/forward");
        Assert.Equal("ShirtPlaid", this.Text("archetypes/slotName"));
        Assert.Equal(new Color32(0x8C, 0x2A, 0x2A, 255).ToString(), this.Picked.ToString());
        // For a preview slot, the picked colour is stored as an "r,g,b,a" decimal string in the
        // slot's Colors list, which is a format the parser reads back.
        this.Run("press archetypes/colorPicker/30,160,60,255");
        Assert.Equal("30,160,60,255", archetype.PreviewSlots[0].Colors[0]);

        // With clothes toggled, going back a layer and then forward again leaves no slot name to
        // show.
        this.Run("press archetypes/preview/toggleClothes");
        this.Run("press archetypes/layerSelector/back");
        this.Run("press archetypes/layerSelector/forward");
        Assert.Equal(string.Empty, this.Text("archetypes/slotName"));
    }

    [Fact]
    public void PreviewReloadsTogglesPansTurnsZoomsAndCleansUp()
    {
        // The real archetypes.xml is edited later in this test, so its text is kept here for the
        // finally block to restore.
        string file = Path.Combine(Utils.GetGameDir("Data/Config"), "archetypes.xml");
        string original = File.ReadAllText(file);
        this.Run("open archetypes");
        XUiC_ArchetypePreviewWindow preview = this.Preview;
        ArchetypePreviewUtility utility = preview.archetypePreview;
        // The window's UITexture displays the utility's RenderTexture, so whatever the preview
        // camera renders is what the player sees.
        Assert.Same(utility.RenderTexture, this.Get<UITexture>("archetypes/preview/renderTexture").mainTexture);

        // A left drag of (100,50) moves the camera to (-0.1,-0.05,0): 0.001 per pixel, in the
        // opposite direction. A right drag moves the light instead.
        this.Run("drag archetypes/preview 100 50 left");
        Assert.Equal(new Vector3(-0.1f, -0.05f, 0f).ToString(), utility.RenderCamera.transform.localPosition.ToString());
        Vector3 light = utility.RenderTextureSystem.LightGO.transform.position;
        this.Run("drag archetypes/preview 90 0 right");
        Assert.NotEqual(light.ToString(), utility.RenderTextureSystem.LightGO.transform.position.ToString());
        Vector3 camera = utility.RenderCamera.transform.localPosition;
        // Thirty steps in leave the orthographic size at 0.1. One step out then gives 0.15, so
        // each scroll step changes the size by 0.05.
        for (int i = 0; i < 30; i++)
        {
            this.Run("scroll archetypes/preview 1");
        }
        Assert.Equal(0.1f, utility.RenderCamera.orthographicSize, 3);
        this.Run("scroll archetypes/preview -1");
        Assert.Equal(0.15f, utility.RenderCamera.orthographicSize, 3);

        // The file is restored in finally, so a failing refresh cannot leave edited game data
        // behind for other tests.
        try
        {
            File.WriteAllText(file, original.Replace("MaleHead_Diffuse", "EditedHead_Diffuse"));
            this.Run("press archetypes/preview/btnRefresh");
        }
        finally
        {
            File.WriteAllText(file, original);
        }
        // Refresh rereads the XML, so the selected archetype now carries the edited texture name.
        // The camera offset and the previewed archetype both survive the reload.
        Assert.Equal("EditedHead_Diffuse", this.host.Xui.selectedArchetype.BaseSlots[0].Textures[0]);
        Assert.Equal(camera.ToString(), utility.RenderCamera.transform.localPosition.ToString());
        Assert.Same(this.host.Xui.selectedArchetype, utility.Previewed);

        // The toggle flips ShowClothing, and the preview is rebuilt with the flipped value, as
        // PreviewedWithClothing shows.
        bool clothing = utility.ShowClothing;
        this.Run("press archetypes/preview/toggleClothes");
        Assert.Equal(!clothing, utility.PreviewedWithClothing);

        // UpdateDna(3, 0.7) stores 0.7 at index 3 of the avatar's UMADnaHumanoid values. It leaves
        // isShapeDirty set, which in UMAData is cleared only by the next Update.
        preview.UpdateDna(3, 0.7f);
        Assert.Equal(0.7f, utility.umaDynamicAvatar.umaData.GetDna<UMA.UMADnaHumanoid>().Values[3]);
        Assert.True(utility.umaDynamicAvatar.umaData.isShapeDirty);

        // Closing releases the preview: nothing is previewed any more, and the render system's
        // parent object is deactivated.
        this.Run("close archetypes");
        Assert.Null(utility.Previewed);
        Assert.False(utility.RenderTextureSystem.ParentGO.activeSelf);
    }

    [Fact]
    public void ColourStringsParseEveryWayTheDataWritesThem()
    {
        // The accepted forms are a colour name, the keywords skin, hair and eye, "r,g,b,a"
        // decimals, and six hex digits with or without '#'. Three hex digits and null both give
        // white.
        Assert.Equal(Color.white, ColorStrings.Parse("white"));
        Assert.Equal(new Color32(7, 8, 9, 255).ToString(), ((Color32)ColorStrings.Parse("skin")).ToString());
        Assert.Equal(new Color32(1, 2, 3, 255).ToString(), ((Color32)ColorStrings.Parse("hair")).ToString());
        Assert.Equal(new Color32(4, 5, 6, 255).ToString(), ((Color32)ColorStrings.Parse("eye")).ToString());
        Assert.Equal(new Color32(10, 20, 30, 40).ToString(), ((Color32)ColorStrings.Parse("10,20,30,40")).ToString());
        Assert.Equal(new Color32(0x8C, 0x2A, 0x2A, 255).ToString(), ((Color32)ColorStrings.Parse("#8C2A2A")).ToString());
        Assert.Equal(new Color32(0xB0, 0x88, 0x50, 255).ToString(), ((Color32)ColorStrings.Parse("B08850")).ToString());
        Assert.Equal(Color.white, ColorStrings.Parse("#FFF"));
        Assert.Equal(Color.white, ColorStrings.Parse(null));
    }

    [Fact]
    public void ArchetypesXmlReadsSlotsTexturesAndColours()
    {
        // BaseSlots keep their colours as raw strings, keywords included, rather than as parsed
        // colours.
        Archetype nomad = Archetypes.Instance.GetArchetype("Nomad");
        Assert.Equal(new Color32(20, 20, 20, 255).ToString(), ((Color32)nomad.HairColor).ToString());
        Assert.Equal(EquipmentSlots.Head, nomad.BaseSlots[0].EquipmentSlot);
        Assert.Equal(new string[] { "FemaleHead_Diffuse", "FemaleEyes_Diffuse" }, nomad.BaseSlots[0].Textures);
        Assert.Equal(new string[] { "skin", "eye" }, nomad.BaseSlots[0].Colors);
        Assert.Equal(EquipmentSlotLayers.Outer, nomad.PreviewSlots[0].EquipmentLayer);
        // Editing the clone's colour array leaves the original's "skin" untouched, so Clone does
        // not share those arrays.
        Archetype copy = nomad.Clone();
        copy.BaseSlots[0].Colors[0] = "white";
        Assert.Equal("skin", nomad.BaseSlots[0].Colors[0]);

        // The file written here has an XML comment between the archetype and its one base slot.
        // Loading it must skip the comment and produce exactly one base slot.
        Directory.CreateDirectory(PlayerPrefs.Folder);
        File.WriteAllText(Path.Combine(PlayerPrefs.Folder, "a.xml"), "<archetypes><archetype name=\"Noted\" skin=\"1,1,1,255\" hair=\"1,1,1,255\" eye=\"1,1,1,255\"><!-- one slot --><base_slot name=\"Head\" slot=\"Head\" layer=\"Base\"/></archetype></archetypes>");
        ArchetypesFromXml.Load(new XmlFile(PlayerPrefs.Folder, "a.xml"), Archetype.ArchetypeBundle.None);
        Assert.Single(Archetypes.Instance.GetArchetype("Noted").BaseSlots);
    }
}
