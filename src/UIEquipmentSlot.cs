using UnityEngine;

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	/// <summary>
	/// Without equipment nothing is observed, and Replace returns the given item unchanged.
	/// </summary>
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// Item that's currently being observed.
	/// </summary>

	protected override InvGameItem observedItem { get { return equipment != null ? equipment.GetItem(slot) : null; } }

	/// <summary>
	/// Replace the observed item with something else.
	/// </summary>

	protected override InvGameItem Replace(InvGameItem item) { return equipment != null ? equipment.Replace(slot, item) : item; }
}
