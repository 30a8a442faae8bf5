// Stand-in for NGUI's example UIItemSlot (NGUI is not available here): a click swaps the item held by the
// pointer with the slot's.
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
    // The item the pointer holds (taken out of a slot by a click, put into another by the next).
    public static InvGameItem draggedItem;

    // Shows the observed item's name, if set.
    public UILabel label;

    protected abstract InvGameItem observedItem { get; }

    // Puts the item into the observed place and returns what was there.
    protected abstract InvGameItem Replace(InvGameItem item);

    void OnClick()
    {
        if (draggedItem == null && observedItem == null) return;
        draggedItem = Replace(draggedItem);
    }

    void Update()
    {
        if (label != null)
        {
            InvGameItem item = observedItem;
            label.text = item != null ? item.name : "";
        }
    }
}
