// Stand-in for NGUI's example InvEquipment (NGUI is not available here): one item per slot, shown at the
// InvAttachmentPoints of that slot below this object.
using System;
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
    InvGameItem[] mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];

    public InvGameItem[] equippedItems { get { return mItems; } }

    // Puts the item in its own slot; returns the item it replaced.
    public InvGameItem Equip(InvGameItem item)
    {
        if (item == null) return null;
        InvBaseItem baseItem = item.baseItem;
        if (baseItem != null) return Replace(baseItem.slot, item);
        Debug.LogWarning("Can't resolve the base item for " + item.baseItemID);
        return item;
    }

    // Puts the item (or nothing) in the slot and returns the previous one. An item made for
    // another slot does not fit and is handed back.
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        InvBaseItem baseItem = (item != null) ? item.baseItem : null;
        if (slot == InvBaseItem.Slot.None || slot == InvBaseItem.Slot._LastDoNotUse)
        {
            if (item != null) Debug.LogWarning("Can't equip \"" + item.name + "\" because it doesn't specify an item slot");
            return item;
        }
        if (baseItem != null && baseItem.slot != slot) return item;

        InvGameItem prev = mItems[(int)slot];
        mItems[(int)slot] = item;

        // InvAttachmentPoint is one of the project's scripts (src/), which the stand-ins cannot
        // reference, so its `slot` and `Attach(prefab)` are reached by name.
        GameObject prefab = baseItem != null ? baseItem.attachment : null;
        MonoBehaviour[] behaviours = GetComponentsInChildren<MonoBehaviour>();
        for (int i = 0; i < behaviours.Length; ++i)
        {
            Type type = behaviours[i].GetType();
            if (type.Name != "InvAttachmentPoint") continue;
            if ((InvBaseItem.Slot)type.GetField("slot").GetValue(behaviours[i]) != slot) continue;
            type.GetMethod("Attach").Invoke(behaviours[i], new object[] { prefab });
        }
        return prev;
    }

    public InvGameItem GetItem(InvBaseItem.Slot slot)
    {
        if (slot == InvBaseItem.Slot.None || slot == InvBaseItem.Slot._LastDoNotUse) return null;
        return mItems[(int)slot];
    }
}
