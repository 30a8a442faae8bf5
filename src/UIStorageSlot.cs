using UnityEngine;

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	/// <summary>
	/// Without storage nothing is observed, and Replace returns the given item unchanged.
	/// </summary>
	public UIItemStorage storage;
	public int slot;

	/// <summary>
	/// Item that's currently being observed.
	/// </summary>

	protected override InvGameItem observedItem { get { return storage != null ? storage.GetItem(slot) : null; } }

	/// <summary>
	/// Replace the observed item with something else.
	/// </summary>

	protected override InvGameItem Replace(InvGameItem item) { return storage != null ? storage.Replace(slot, item) : item; }
}
