using UnityEngine;

/// <summary>
/// Simple example of how equipping items can work.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Only the first database is used, and the list index doubles as the item ID below.
		var list = InvDatabase.list[0].items;
		if (list.Count == 0) return;

		// Random item quality

		const int maxQuality = 12;

		// Random item
		int index = Random.Range(0, list.Count);
		var baseItem = list[index];
		var item = new InvGameItem(index, baseItem);
		// The upper bound is exclusive, so quality is 0–11.
		item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
		equipment.Equip(item);
	}
}
