/*
 * Holds a player's state (stats, timed buffs, experience, equipment, bag and toolbelt) and tells
 * listeners as buffs come and go. Unity calls EntityPlayer.Update each frame, which runs
 * EntityStats.UpdateBuffs; that drops buffs whose end time has passed and notifies each registered
 * IEntityBuffsChanged, as AddBuff does for new buffs. Equipment, Bag and Inventory fill every slot
 * with an empty value when built, so a read gives a non-null value until something stores null.
 */
using System;
using System.Collections.Generic;
using UMA;
using UnityEngine;

public class Stat
{
    public float Value;

    public float Max;
}

public class Buff
{
    public string Name;

    public string Icon;

    public string Description;

    public bool IsOverriden;

    private readonly float endTime;

    public Buff(string _name, string _icon, string _description, float _duration)
    {
        this.Name = _name;
        this.Icon = _icon;
        this.Description = _description;
        // Fixed once from the unscaled real-time clock, so pausing or time scale does not stretch
        // it: made at 100 s with a duration of 30, it expires once the clock reaches 130; a zero
        // or negative duration is expired at the next UpdateBuffs.
        this.endTime = Time.realtimeSinceStartup + _duration;
    }

    // Its duration has run out.
    public bool Expired
    {
        get { return Time.realtimeSinceStartup >= this.endTime; }
    }
}

public interface IEntityBuffsChanged
{
    void EntityBuffAdded(Buff _buff);

    void EntityBuffRemoved(Buff _buff);
}

public class EntityStats
{
    public Stat Wellness = new Stat();

    public List<Buff> Buffs = new List<Buff>();

    /// <summary>
    /// Duplicates are allowed and then notified twice; RemoveBuffChangedDelegate removes only the
    /// first match.
    /// </summary>
    private readonly List<IEntityBuffsChanged> buffChangedDelegates = new List<IEntityBuffsChanged>();

    public void AddBuffChangedDelegate(IEntityBuffsChanged _delegate)
    {
        this.buffChangedDelegates.Add(_delegate);
    }

    public void RemoveBuffChangedDelegate(IEntityBuffsChanged _delegate)
    {
        this.buffChangedDelegates.Remove(_delegate);
    }

    public void AddBuff(Buff _buff)
    {
        // No duplicate check: the same buff added twice sits in the list twice.
        this.Buffs.Add(_buff);
        // Iterates a snapshot, so a listener may add or remove delegates during its callback; one
        // added there is not told of this buff.
        foreach (IEntityBuffsChanged d in this.buffChangedDelegates.ToArray())
        {
            d.EntityBuffAdded(_buff);
        }
    }

    // Drops the buffs whose time has run out.
    public void UpdateBuffs()
    {
        // A snapshot again, because expired buffs are removed from Buffs inside the loop.
        foreach (Buff buff in this.Buffs.ToArray())
        {
            if (buff.Expired)
            {
                // Buff does not override Equals, so this removes the first entry that is this very
                // object.
                this.Buffs.Remove(buff);
                foreach (IEntityBuffsChanged d in this.buffChangedDelegates.ToArray())
                {
                    d.EntityBuffRemoved(buff);
                }
            }
        }
    }
}

public class EModelBase : MonoBehaviour
{
}

public class EModelUMA : EModelBase
{
    public UMADynamicAvatar umaDynamicAvatar;

    public void AddOnCharacterUpdatedListener(NGuiWdwCharacter _window)
    {
        // umaDynamicAvatar and its umaData must be set first; each call adds another subscription,
        // so calling twice runs the handler twice per update.
        this.umaDynamicAvatar.umaData.OnCharacterUpdated += _window.umaData_OnCharacterUpdated;
    }
}

public class EntityPlayer : MonoBehaviour
{
    public string EntityName;

    public int Died;

    public int KilledPlayers;

    public int KilledZombies;

    public int Score;

    public int Experience;

    public EntityStats Stats = new EntityStats();

    public EModelBase emodel;

    private const int ExperiencePerLevel = 1000;

    public int GetLevel()
    {
        // Integer division: 2500 experience gives 1 + 2 = level 3, 999 gives level 1.
        return 1 + this.Experience / EntityPlayer.ExperiencePerLevel;
    }

    public float GetLevelProgressPercentage()
    {
        // A fraction from 0 up to just under 1, not a 0 to 100 value: 2500 gives 500 / 1000 = 0.5.
        return (float)(this.Experience % EntityPlayer.ExperiencePerLevel) / EntityPlayer.ExperiencePerLevel;
    }

    protected void Update()
    {
        this.Stats.UpdateBuffs();
    }
}

public class EntityPlayerLocal : EntityPlayer
{
    public Equipment equipment = new Equipment();

    public Equipment favoriteEquipment = new Equipment();

    public Bag bag = new Bag();

    public Inventory inventory = new Inventory();
}

// Worn items, one slot per layer and body part: slot index = layer * 8 + part.
public class Equipment
{
    /// <summary>
    /// 32 = 4 layers times 8 parts; Armor on Back is 3 * 8 + 7 = 31, the last index.
    /// </summary>
    private ItemValue[] slots = new ItemValue[32];

    public Equipment()
    {
        for (int i = 0; i < this.slots.Length; i++)
        {
            // Every slot refers to the one shared ItemValue.None, which IsEmpty reports as empty
            // through its type of 0.
            this.slots[i] = ItemValue.None;
        }
    }

    public Equipment Clone()
    {
        Equipment copy = new Equipment();
        // Array.Clone is shallow: the copy can replace its own slots independently, but both
        // equipments hold the same ItemValue objects.
        copy.slots = (ItemValue[])this.slots.Clone();
        return copy;
    }

    public int GetSlotCount()
    {
        return this.slots.Length;
    }

    public ItemValue GetSlotItem(int _index)
    {
        return this.slots[_index];
    }

    public bool SetSlotItem(int _index, ItemValue _value, bool _isLocal)
    {
        this.slots[_index] = _value;
        return true;
    }
}

public class Bag
{
    private ItemStack[] slots;

    public Bag()
    {
        this.slots = new ItemStack[20];
        for (int i = 0; i < this.slots.Length; i++)
        {
            // Each slot gets its own clone, so changing one slot's stack touches neither
            // ItemStack.Empty nor the other slots.
            this.slots[i] = ItemStack.Empty.Clone();
        }
    }

    public ItemStack[] GetSlots()
    {
        // A shallow copy: replacing entries in the returned array changes nothing until it is
        // passed to SetSlots, but the ItemStack objects are shared.
        return (ItemStack[])this.slots.Clone();
    }

    public void SetSlots(ItemStack[] _slots)
    {
        // Keeps its own copy of the array, and its length becomes the bag's size; a null argument
        // throws.
        this.slots = (ItemStack[])_slots.Clone();
    }
}

// The toolbelt.
public class Inventory
{
    private readonly ItemStack[] slots = new ItemStack[10];

    public Inventory()
    {
        for (int i = 0; i < this.slots.Length; i++)
        {
            this.slots[i] = ItemStack.Empty.Clone();
        }
    }

    public ItemStack GetItem(int _index)
    {
        // Returns the stored stack itself, and SetItem stores the given one without cloning, so
        // the caller and the toolbelt share it.
        return this.slots[_index];
    }

    public void SetItem(int _index, ItemStack _stack)
    {
        this.slots[_index] = _stack;
    }
}

public static class LocalPlayerManager
{
    public static event Action OnLocalPlayersChanged;
}

public static class CraftingManager
{
    // The recipes crafted so far.
    public static List<string> AlreadyCraftedList = new List<string>();
}

public class UmaPreviewCameraControls : MonoBehaviour
{
    public Transform previewBase;
}

public class NguiBuffIcon : MonoBehaviour
{
    public Buff buff;
}
