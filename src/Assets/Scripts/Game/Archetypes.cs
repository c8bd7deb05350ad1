/*
 * Loads character archetypes from XML into one shared registry and gives deep enough copies of
 * them for editing. ArchetypesFromXml.Load walks every archetype element of an XmlFile's document,
 * builds an Archetype with its colours and its base and preview slots, and adds it to
 * Archetypes.Instance keyed by name. WorldStaticData.Cleanup empties that registry for one
 * particular name, so a later load starts from nothing. The Clone methods replace the shared lists
 * that MemberwiseClone leaves behind, so editing a copy's slots, colours or textures does not
 * reach the registered archetype.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class UMASlot
{
    public string Name;

    public EquipmentSlots EquipmentSlot;

    public EquipmentSlotLayers EquipmentLayer;

    /// <summary>
    /// Parallel to Textures: Load adds one colour and one texture name per texture element, so
    /// index i of each list belongs to the same texture.
    /// </summary>
    public List<string> Colors = new List<string>();

    public List<string> Textures = new List<string>();

    public UMASlot Clone()
    {
        UMASlot copy = (UMASlot)this.MemberwiseClone();
        // MemberwiseClone shares the list objects, so both lists are rebuilt with the same
        // strings; adding to or removing from the copy's lists then leaves this slot unchanged.
        copy.Colors = new List<string>(this.Colors);
        copy.Textures = new List<string>(this.Textures);
        return copy;
    }
}

public class Archetype
{
    public enum ArchetypeBundle
    {
        None,
        Preorder,
        DLC1,
        DLC2,
        DLC3
    }

    public string Name;

    public ArchetypeBundle Bundle;

    public List<UMASlot> BaseSlots = new List<UMASlot>();

    public List<UMASlot> PreviewSlots = new List<UMASlot>();

    public Color SkinColor;

    public Color HairColor;

    public Color EyeColor;

    public bool HasChanges;

    public Archetype Clone()
    {
        Archetype copy = (Archetype)this.MemberwiseClone();
        // Each slot is cloned as well, so the copy owns its slot objects; the Color fields are
        // structs and were already copied by value by MemberwiseClone.
        copy.BaseSlots = this.BaseSlots.ConvertAll(s => s.Clone());
        copy.PreviewSlots = this.PreviewSlots.ConvertAll(s => s.Clone());
        return copy;
    }
}

public class Archetypes
{
    public static readonly Archetypes Instance = new Archetypes();

    private readonly Dictionary<string, Archetype> archetypes = new Dictionary<string, Archetype>();

    public Archetype GetArchetype(string _name)
    {
        Archetype archetype;
        // An unknown name gives null instead of throwing; a null name makes the dictionary throw
        // ArgumentNullException.
        return this.archetypes.TryGetValue(_name, out archetype) ? archetype : null;
    }

    public void Add(Archetype _archetype)
    {
        // The indexer overwrites, so an archetype whose name is already registered replaces the
        // earlier one without error; a null Name throws.
        this.archetypes[_archetype.Name] = _archetype;
    }

    public void Clear()
    {
        this.archetypes.Clear();
    }
}

public static class WorldStaticData
{
    // Drops the named data before a reload.
    public static void Cleanup(string _name)
    {
        if (_name == A.VX.HH(254497))
        {
            Archetypes.Instance.Clear();
        }
    }
}

public class XmlFile
{
    public XmlDocument Document = new XmlDocument();

    public XmlFile(string _folder, string _fileName)
    {
        // Load throws if the file is missing or the XML is malformed, and the exception is not
        // caught here.
        this.Document.Load(Path.Combine(_folder, _fileName));
    }
}

public static class ArchetypesFromXml
{
    // <archetype name skin hair eye> holds <base_slot>s and <preview_slot>s (name, slot, layer), each with
    // <texture name color/>s.
    public static void Load(XmlFile _xmlFile, Archetype.ArchetypeBundle _bundle)
    {
        // GetElementsByTagName matches archetype elements at any depth under the root, not only
        // direct children.
        foreach (XmlElement element in _xmlFile.Document.DocumentElement.GetElementsByTagName("archetype"))
        {
            Archetype archetype = new Archetype();
            archetype.Name = element.GetAttribute("name");
            archetype.Bundle = _bundle;
            archetype.SkinColor = Utils.ParseColor32(element.GetAttribute("skin"));
            archetype.HairColor = Utils.ParseColor32(element.GetAttribute("hair"));
            archetype.EyeColor = Utils.ParseColor32(element.GetAttribute("eye"));
            // SelectNodes("*") takes every direct child element whatever its name; all but
            // preview_slot end up in BaseSlots.
            foreach (XmlElement slotElement in element.SelectNodes("*"))
            {
                UMASlot slot = new UMASlot();
                slot.Name = slotElement.GetAttribute("name");
                // Enum.Parse throws ArgumentException when the attribute is missing or names no
                // member, and it is case-sensitive; one bad slot stops the whole load, after any
                // earlier archetypes were already added.
                slot.EquipmentSlot = (EquipmentSlots)System.Enum.Parse(typeof(EquipmentSlots), slotElement.GetAttribute("slot"));
                slot.EquipmentLayer = (EquipmentSlotLayers)System.Enum.Parse(typeof(EquipmentSlotLayers), slotElement.GetAttribute("layer"));
                foreach (XmlElement texture in slotElement.GetElementsByTagName("texture"))
                {
                    slot.Textures.Add(texture.GetAttribute("name"));
                    slot.Colors.Add(texture.GetAttribute("color"));
                }
                (slotElement.Name == "preview_slot" ? archetype.PreviewSlots : archetype.BaseSlots).Add(slot);
            }
            Archetypes.Instance.Add(archetype);
        }
    }
}

public static class ProfileSDF
{
    // The player's current profile, kept in the player prefs; its name is an archetype's.
    public static string CurrentProfileName()
    {
        return PlayerPrefs.GetString("Profile", "Survivor");
    }
}
