using UnityEngine;

// One equipment slot of the character window: the item it holds is worn by the player.
public class NGuiInvGridEquipment : MonoBehaviour
{
    public EquipmentSlots Slot;

    public EquipmentSlotLayers Layer;

    public string UISlotName;

    private ItemStack itemStack = ItemStack.Empty.Clone();

    private NGuiWdwCharacter parentWindow;

    private EntityPlayerLocal Player
    {
        get { return base.GetComponentInParent<LocalPlayerUI>().entityPlayer; }
    }

    private int EquipmentIndex
    {
        get { return (int)this.Layer * 8 + (int)this.Slot; }
    }

    // The UI slot name of an item type; an empty type gives a name no slot has.
    public static string GetUISlot(int _type)
    {
        ItemClass itemClass = ItemClass.GetForId(_type);
        return itemClass != null && itemClass.UISlot != null ? itemClass.UISlot : "-";
    }

    public void SetParentWindow(NGuiWdwCharacter _window)
    {
        this.parentWindow = _window;
    }

    protected void OnEnable()
    {
        this.UpdateContent();
    }

    public void SetItemInSlot(int _index, ItemStack _stack)
    {
        this.itemStack = _stack.Clone();
    }

    public void OnItemAdded(int _index, ItemStack _stack)
    {
        this.Player.equipment.SetSlotItem(this.EquipmentIndex, _stack.itemValue, true);
        this.parentWindow.UpdatePreview();
    }

    public void OnItemRemoved(int _index)
    {
        this.Player.equipment.SetSlotItem(this.EquipmentIndex, ItemValue.None, true);
        this.parentWindow.UpdatePreview();
    }

    // Shows what the player wears in this slot.
    public void UpdateContent()
    {
        ItemValue worn = this.Player.equipment.GetSlotItem(this.EquipmentIndex);
        this.itemStack = worn.IsEmpty() ? ItemStack.Empty.Clone() : new ItemStack(worn, 1);
    }

    public void PutCurrentEquipmentInBag()
    {
        if (this.itemStack.IsEmpty())
        {
            return;
        }
        ItemStack[] slots = this.Player.bag.GetSlots();
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].IsEmpty())
            {
                slots[i] = this.itemStack.Clone();
                this.Player.bag.SetSlots(slots);
                return;
            }
        }
    }

    public void ClearItemStack()
    {
        this.itemStack = ItemStack.Empty.Clone();
    }

    // The held item's protection against that type, in percent.
    public int GetPercentProtectionValue(EnumArmorTypes _type)
    {
        if (this.itemStack.IsEmpty())
        {
            return 0;
        }
        return (int)System.Math.Round(ItemClass.GetForId(this.itemStack.itemValue.type).Protection[(int)_type] * 100f);
    }
}
