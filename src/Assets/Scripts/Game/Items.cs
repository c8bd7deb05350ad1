/*
 * Defines item data: the enums that index protection values and equipment slots, a registry of
 * item classes by id, and the per-instance ItemValue and ItemStack. A type of 0 marks an empty
 * item, and a stack also counts as empty with a count below 1. QualityInfo maps a quality number
 * to one of seven tier colours.
 */
using System.Collections.Generic;
using UnityEngine;

public enum EnumArmorTypes
{
    Blunt,
    Sharp,
    Bullet,
    Explosive,
    Fire,
    Cold,
    Radiation,
    Electric,
    Poison,
    Disease
}

/// <summary>
/// Values 0 to 7 are the part offset of an Equipment slot index; EquipmentSlotLayers values 0 to 3
/// are multiplied by 8.
/// </summary>
public enum EquipmentSlots
{
    Head,
    Eyes,
    Face,
    Chest,
    Hands,
    Legs,
    Feet,
    Back
}

public enum EquipmentSlotLayers
{
    Base,
    Clothing,
    Outer,
    Armor
}

public class DataItem<T>
{
    public T Value;

    public DataItem(T _value)
    {
        this.Value = _value;
    }
}

public class ItemClass
{
    public static readonly Dictionary<int, ItemClass> list = new Dictionary<int, ItemClass>();

    public int Id;

    public string Name;

    public string localizedName;

    public string MeshFile;

    public DataItem<string> CustomIcon;

    // The UI slot it is worn in, and its protection per armor type (0-1).
    public string UISlot;

    /// <summary>
    /// One entry per EnumArmorTypes member, indexed by casting the enum to int.
    /// </summary>
    public float[] Protection = new float[10];

    public static ItemClass GetForId(int _id)
    {
        ItemClass itemClass;
        // An unknown id gives null.
        return ItemClass.list.TryGetValue(_id, out itemClass) ? itemClass : null;
    }

    public string GetIconName()
    {
        return this.Name;
    }
}

public class ItemValue
{
    /// <summary>
    /// One shared instance; changing its fields would change every slot that refers to it.
    /// </summary>
    public static readonly ItemValue None = new ItemValue();

    public int type;

    public int Quality;

    public int MaxUseTimes;

    public int UseTimes;

    public ItemValue[] Parts = new ItemValue[0];

    public ItemValue()
    {
    }

    public ItemValue(int _type)
    {
        this.type = _type;
    }

    public bool IsEmpty()
    {
        return this.type == 0;
    }

    public ItemValue Clone()
    {
        ItemValue copy = (ItemValue)this.MemberwiseClone();
        // Parts are cloned recursively, so the copy owns its whole part tree.
        copy.Parts = System.Array.ConvertAll(this.Parts, p => p.Clone());
        return copy;
    }
}

public class ItemStack
{
    public static readonly ItemStack Empty = new ItemStack(ItemValue.None, 0);

    public ItemValue itemValue;

    public int count;

    public ItemStack(ItemValue _itemValue, int _count)
    {
        this.itemValue = _itemValue;
        this.count = _count;
    }

    public bool IsEmpty()
    {
        return this.itemValue.type == 0 || this.count < 1;
    }

    public ItemStack Clone()
    {
        // Clones the ItemValue, so Empty.Clone() gives a fresh type-0 value rather than
        // ItemValue.None itself.
        return new ItemStack(this.itemValue.Clone(), this.count);
    }
}

public static class QualityInfo
{
    private static readonly Color32[] tierColors = new Color32[]
    {
        new Color32(158, 158, 158, 255),
        new Color32(181, 120, 56, 255),
        new Color32(199, 199, 44, 255),
        new Color32(64, 153, 56, 255),
        new Color32(44, 116, 199, 255),
        new Color32(158, 54, 199, 255),
        new Color32(199, 44, 44, 255)
    };

    // Qualities of one tier (a hundred each) share a colour.
    public static Color32 GetQualityColor(int _quality)
    {
        // Quality 250 gives tier 2; 999 gives 9, clamped to 6; -150 gives -1, clamped to 0.
        int tier = System.Math.Min(System.Math.Max(_quality / 100, 0), QualityInfo.tierColors.Length - 1);
        return QualityInfo.tierColors[tier];
    }
}
