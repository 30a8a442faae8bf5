// Stand-in for NGUI's example UIItemStorage (NGUI is not available here): a fixed number of item places.
using System.Collections.Generic;
using UnityEngine;

public class UIItemStorage : MonoBehaviour
{
    public int maxItemCount = 8;

    List<InvGameItem> mItems = new List<InvGameItem>();

    // One entry per place (null when empty).
    public List<InvGameItem> items
    {
        get
        {
            while (mItems.Count < maxItemCount) mItems.Add(null);
            return mItems;
        }
    }

    public InvGameItem GetItem(int slot)
    {
        return (slot >= 0 && slot < items.Count) ? mItems[slot] : null;
    }

    // Puts the item in the place and returns the previous one; outside the storage the item is handed back.
    public InvGameItem Replace(int slot, InvGameItem item)
    {
        if (slot < 0 || slot >= maxItemCount) return item;
        InvGameItem prev = items[slot];
        mItems[slot] = item;
        return prev;
    }
}
