/*
 * Edits the colours of the selected archetype. Slot, layer and index selectors pick one colour and
 * texture entry, a colour picker edits that entry, and two labels show the slot and texture names.
 * OnColorChanged, UpdateColorPicker and UpdateLabels share one lookup. When the preview shows
 * clothing, it searches PreviewSlots for an entry matching both EquipmentSlot and EquipmentLayer,
 * and it falls back to BaseSlots when that search finds nothing. Colour entries are strings: a
 * name found in the lookup tables stands for the archetype's skin, hair or eye colour, and any
 * other string is parsed as a colour value. Every colour edit ends with RegeneratePreview, which
 * has the preview window rebuild the model while keeping its view.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using A;
using UnityEngine;

public class XUiC_ArchetypesWindowGroup : XUiController
{
    public List<UMASlot> slotList;

    public XUiC_ArchetypePreviewWindow ArchetypePreviewWindow;

    private XUiC_SlotSelector slotSelector;

    private XUiC_LayerSelector layerSelector;

    private XUiC_Selector indexSelector;

    private XUiC_ColorPicker colorPicker;

    private int selectedSlot;

    private int selectedLayer;

    private int selectedIndex;

    private XUiV_Label slotNameLabel;

    private XUiV_Label textureNameLabel;

    private bool flagged;

    /// <summary>
    /// Together with the two tables below, these caches map colour names to case numbers. Each is
    /// built on first use and shared by all instances. The preview and base tables hold the same
    /// four keys, two of which share the eye case; the named table adds three keys that resolve to
    /// white.
    /// </summary>
    private static Dictionary<string, int> previewColorKeys;

    private static Dictionary<string, int> baseColorKeys;

    private static Dictionary<string, int> namedColorKeys;

    public override void Init()
    {
        base.Init();
        ArchetypePreviewWindow = (XUiC_ArchetypePreviewWindow)GetChildByType<XUiC_ArchetypePreviewWindow>();
        // Each selector, the picker and both labels are wired only when the matching child is
        // found.
        XUiController slotController = GetChildByType<XUiC_SlotSelector>();
        if (slotController != null)
        {
            this.slotSelector = (slotController as XUiC_SlotSelector);
            slotSelector.OnSelectedSlotChanged += this.OnSlotChanged;
        }
        XUiController layerController = GetChildByType<XUiC_LayerSelector>();
        if (layerController != null)
        {
            this.layerSelector = (layerController as XUiC_LayerSelector);
            layerSelector.OnSelectedLayerChanged += this.OnLayerChanged;
        }
        // The index selector is found by id and accepted only if it really is a XUiC_Selector.
        XUiController indexController = GetChildById(VX.HH(0x40848));
        if (indexController != null && indexController is XUiC_Selector)
        {
            this.indexSelector = (indexController as XUiC_Selector);
            indexSelector.OnSelectedIndexChanged += this.OnIndexChanged;
        }
        XUiController colorController = GetChildByType<XUiC_ColorPicker>();
        if (colorController != null)
        {
            this.colorPicker = (colorController as XUiC_ColorPicker);
            colorPicker.OnSelectedColorChanged += this.OnColorChanged;
        }
        XUiController slotNameController = GetChildById(VX.HH(0x40867));
        if (slotNameController != null && slotNameController.ViewComponent is XUiV_Label)
        {
            this.slotNameLabel = (slotNameController.ViewComponent as XUiV_Label);
        }
        XUiController textureNameController = GetChildById(VX.HH(0x40878));
        if (textureNameController != null && textureNameController.ViewComponent is XUiV_Label)
        {
            this.textureNameLabel = (textureNameController.ViewComponent as XUiV_Label);
        }
    }

    public void RegeneratePreview()
    {
        if (ArchetypePreviewWindow != null)
        {
            ArchetypePreviewWindow.UpdateSelectedArchetype();
        }
    }

    public override void OnOpen()
    {
        base.OnOpen();
        if (GameManager.Instance != null)
        {
            // Opens a companion window only when a game manager exists; OnClose closes it under
            // the same check.
            xui.playerUI.windowManager.Open(VX.HH(0x31393), false, false, true);
        }
        // Selects the current profile's archetype, refreshes the picker and labels from it, and
        // then calls ReloadData. ReloadData replaces the selection with a clone from the reloaded
        // data and regenerates the preview through this group.
        xui.selectedArchetype = Archetypes.Instance.GetArchetype(ProfileSDF.CurrentProfileName());
        this.UpdateColorPicker();
        this.UpdateLabels();
        ArchetypePreviewWindow.ReloadData();
    }

    public override void OnClose()
    {
        base.OnClose();
        if (GameManager.Instance != null)
        {
            xui.playerUI.windowManager.Close(VX.HH(0x31393));
        }
    }

    private void OnColorChanged(UnityEngine.Color _color)
    {
        bool foundPreviewSlot = false;
        // The preview slots are searched only while clothing is shown; otherwise the base slots
        // are edited directly.
        if (ArchetypePreviewWindow.archetypePreview.ShowClothing)
        {
            for (int i = 0; i < xui.selectedArchetype.PreviewSlots.Count; i++)
            {
                // A slot matches only when both slot and layer agree and the selected index is
                // within its Colors. A slot with too few colours is passed over rather than
                // indexed out of range.
                if (this.selectedSlot == (int)xui.selectedArchetype.PreviewSlots[i].EquipmentSlot && this.selectedLayer == (int)xui.selectedArchetype.PreviewSlots[i].EquipmentLayer && this.selectedIndex < xui.selectedArchetype.PreviewSlots[i].Colors.Count)
                {
                    foundPreviewSlot = true;
                    string colorName = xui.selectedArchetype.PreviewSlots[i].Colors[this.selectedIndex];
                    bool namedColor = false;
                    if (colorName != null)
                    {
                        int colorKey;
                        if (previewColorKeys == null)
                        {
                            Dictionary<string, int> dictionary = new Dictionary<string, int>(4);
                            dictionary.Add(VX.HH(0x14A7B), 0);
                            dictionary.Add(VX.HH(0x14A72), 1);
                            dictionary.Add(VX.HH(0x3E3E6), 2);
                            dictionary.Add(VX.HH(0x14A84), 2);
                            previewColorKeys = dictionary;
                        }
                        // When the entry names a shared colour, the picked colour goes to the
                        // archetype's skin, hair or eye colour instead of the slot. Two keys both
                        // select the eye colour.
                        if (previewColorKeys.TryGetValue(colorName, out colorKey))
                        {
                            switch (colorKey)
                            {
                                case 0:
                                    xui.selectedArchetype.SkinColor = _color;
                                    namedColor = true;
                                    break;
                                case 1:
                                    xui.selectedArchetype.HairColor = _color;
                                    namedColor = true;
                                    break;
                                case 2:
                                    xui.selectedArchetype.EyeColor = _color;
                                    namedColor = true;
                                    break;
                            }
                        }
                    }
                    if (!namedColor)
                    {
                        // The implicit Color32 conversion scales the 0 to 1 channels to bytes; for
                        // example, (1, 0.5, 0) becomes (255, 128, 0). Alpha is written as 255
                        // whatever the picker's alpha is.
                        Color32 color = _color;
                        xui.selectedArchetype.PreviewSlots[i].Colors[this.selectedIndex] = string.Format(VX.HH(0x38D78), color.r, color.g, color.b, 255);
                    }
                    // Only the first matching preview slot is edited.
                    break;
                }
            }
        }
        // This is still false when clothing is hidden or no preview slot matched, so the same edit
        // is then tried on the base slots.
        if (!foundPreviewSlot)
        {
            for (int j = 0; j < xui.selectedArchetype.BaseSlots.Count; j++)
            {
                if (this.selectedSlot == (int)xui.selectedArchetype.BaseSlots[j].EquipmentSlot && this.selectedLayer == (int)xui.selectedArchetype.BaseSlots[j].EquipmentLayer && this.selectedIndex < xui.selectedArchetype.BaseSlots[j].Colors.Count)
                {
                    string colorName = xui.selectedArchetype.BaseSlots[j].Colors[this.selectedIndex];
                    bool namedColor = false;
                    if (colorName != null)
                    {
                        int colorKey;
                        if (baseColorKeys == null)
                        {
                            Dictionary<string, int> dictionary = new Dictionary<string, int>(4);
                            dictionary.Add(VX.HH(0x14A7B), 0);
                            dictionary.Add(VX.HH(0x14A72), 1);
                            dictionary.Add(VX.HH(0x3E3E6), 2);
                            dictionary.Add(VX.HH(0x14A84), 2);
                            baseColorKeys = dictionary;
                        }
                        if (baseColorKeys.TryGetValue(colorName, out colorKey))
                        {
                            switch (colorKey)
                            {
                                case 0:
                                    xui.selectedArchetype.SkinColor = _color;
                                    namedColor = true;
                                    break;
                                case 1:
                                    xui.selectedArchetype.HairColor = _color;
                                    namedColor = true;
                                    break;
                                case 2:
                                    xui.selectedArchetype.EyeColor = _color;
                                    namedColor = true;
                                    break;
                            }
                        }
                    }
                    if (!namedColor)
                    {
                        Color32 color = _color;
                        xui.selectedArchetype.BaseSlots[j].Colors[this.selectedIndex] = string.Format(VX.HH(0x38D78), color.r, color.g, color.b, 255);
                    }
                    break;
                }
            }
        }
        // The preview is regenerated and HasChanges is set even when no slot matched.
        this.RegeneratePreview();
        xui.selectedArchetype.HasChanges = true;
    }

    private void OnIndexChanged(int _index)
    {
        // Each selector handler stores its new value and refreshes the picker and labels from the
        // shared lookup. The value is not range-checked here because every lookup compares the
        // index with the list counts.
        this.selectedIndex = _index;
        this.UpdateColorPicker();
        this.UpdateLabels();
    }

    private void OnLayerChanged(int _layer)
    {
        this.selectedLayer = _layer;
        this.UpdateColorPicker();
        this.UpdateLabels();
    }

    private void OnSlotChanged(int _slot)
    {
        this.selectedSlot = _slot;
        this.UpdateColorPicker();
        this.UpdateLabels();
    }

    private void UpdateColorPicker()
    {
        // Uses the same search order as OnColorChanged and returns after the first match. When
        // nothing matches, the picker keeps its previous colour.
        if (ArchetypePreviewWindow.archetypePreview.ShowClothing)
        {
            for (int i = 0; i < xui.selectedArchetype.PreviewSlots.Count; i++)
            {
                if (this.selectedSlot == (int)xui.selectedArchetype.PreviewSlots[i].EquipmentSlot && this.selectedLayer == (int)xui.selectedArchetype.PreviewSlots[i].EquipmentLayer && this.selectedIndex < xui.selectedArchetype.PreviewSlots[i].Colors.Count)
                {
                    string colorName = xui.selectedArchetype.PreviewSlots[i].Colors[this.selectedIndex];
                    colorPicker.SelectedColor = getColorFromString(colorName, xui.selectedArchetype.HairColor, xui.selectedArchetype.EyeColor, xui.selectedArchetype.SkinColor);
                    return;
                }
            }
        }
        for (int j = 0; j < xui.selectedArchetype.BaseSlots.Count; j++)
        {
            if (this.selectedSlot == (int)xui.selectedArchetype.BaseSlots[j].EquipmentSlot && this.selectedLayer == (int)xui.selectedArchetype.BaseSlots[j].EquipmentLayer && this.selectedIndex < xui.selectedArchetype.BaseSlots[j].Colors.Count)
            {
                string colorName = xui.selectedArchetype.BaseSlots[j].Colors[this.selectedIndex];
                colorPicker.SelectedColor = getColorFromString(colorName, xui.selectedArchetype.HairColor, xui.selectedArchetype.EyeColor, xui.selectedArchetype.SkinColor);
                return;
            }
        }
    }

    private void UpdateLabels()
    {
        // Both labels start from the same default text and keep it when no slot matches.
        string slotName = VX.HH(0x1436);
        string textureName = VX.HH(0x1436);
        bool foundPreviewSlot = false;
        if (ArchetypePreviewWindow.archetypePreview.ShowClothing)
        {
            for (int i = 0; i < xui.selectedArchetype.PreviewSlots.Count; i++)
            {
                // Unlike the colour paths, a slot here matches on slot and layer alone. The slot
                // name is shown even when the index has no texture, and since the loop does not
                // break, the last match wins.
                if (this.selectedSlot == (int)xui.selectedArchetype.PreviewSlots[i].EquipmentSlot && this.selectedLayer == (int)xui.selectedArchetype.PreviewSlots[i].EquipmentLayer)
                {
                    foundPreviewSlot = true;
                    slotName = xui.selectedArchetype.PreviewSlots[i].Name;
                    if (this.selectedIndex < xui.selectedArchetype.PreviewSlots[i].Textures.Count)
                    {
                        textureName = xui.selectedArchetype.PreviewSlots[i].Textures[this.selectedIndex];
                    }
                }
            }
        }
        if (!foundPreviewSlot)
        {
            for (int j = 0; j < xui.selectedArchetype.BaseSlots.Count; j++)
            {
                if (this.selectedSlot == (int)xui.selectedArchetype.BaseSlots[j].EquipmentSlot && this.selectedLayer == (int)xui.selectedArchetype.BaseSlots[j].EquipmentLayer)
                {
                    slotName = xui.selectedArchetype.BaseSlots[j].Name;
                    if (this.selectedIndex < xui.selectedArchetype.BaseSlots[j].Textures.Count)
                    {
                        textureName = xui.selectedArchetype.BaseSlots[j].Textures[this.selectedIndex];
                    }
                }
            }
        }
        this.slotNameLabel.Text = slotName;
        this.textureNameLabel.Text = textureName;
    }

    /// <summary>
    /// Resolves a colour entry. Keys in case 0 give white, case 1 the skin colour, case 2 the hair
    /// colour and case 3 the eye colour. Null and unknown names fall through to parseColorString.
    /// </summary>
    protected static UnityEngine.Color getColorFromString(string color, UnityEngine.Color hairColor, UnityEngine.Color eyeColor, UnityEngine.Color skinColor)
    {
        if (color != null)
        {
            int colorKey;
            if (namedColorKeys == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                dictionary.Add(VX.HH(0x14E8A), 0);
                dictionary.Add(VX.HH(0x3E3DB), 0);
                dictionary.Add(VX.HH(0x26400), 0);
                dictionary.Add(VX.HH(0x14A7B), 1);
                dictionary.Add(VX.HH(0x14A72), 2);
                dictionary.Add(VX.HH(0x3E3E6), 3);
                dictionary.Add(VX.HH(0x14A84), 3);
                namedColorKeys = dictionary;
            }
            if (namedColorKeys.TryGetValue(color, out colorKey))
            {
                switch (colorKey)
                {
                    case 0:
                        return UnityEngine.Color.white;
                    case 1:
                        return skinColor;
                    case 2:
                        return hairColor;
                    case 3:
                        return eyeColor;
                }
            }
        }
        return parseColorString(color);
    }

    /// <summary>
    /// Null becomes white. A string containing the marker tested below goes to Utils.ParseColor32.
    /// Other strings shorter than six characters become white.
    /// </summary>
    protected static UnityEngine.Color parseColorString(string color)
    {
        if (color == null)
        {
            return UnityEngine.Color.white;
        }
        if (color.Contains(VX.HH(0x14A6F)))
        {
            return Utils.ParseColor32(color);
        }
        if (color.Length < 6)
        {
            return UnityEngine.Color.white;
        }
        // Two substrings are removed and the first six remaining characters are read as hex red,
        // green and blue with full alpha; FF8000 gives (255, 128, 0, 255). The length check runs
        // before the removals, so Substring or byte.Parse throws if fewer than six hex digits
        // remain.
        string hex = color.Replace(VX.HH(0x34141), string.Empty).Replace(VX.HH(0x13F8), string.Empty);
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        return new Color32(r, g, b, byte.MaxValue);
    }
}
