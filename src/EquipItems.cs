using UnityEngine;

/// <summary>
/// It can be challenging to view item stat changes if the character is constantly equipping random items,
/// so it's a good idea to ensure that the character is always equipped with the same set of items.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
    {
        // Only continue if the array isn't empty
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

		    // Random.Range with ints excludes the upper bound, so quality is 0–11.
		    const int maxQuality = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem bi = InvDatabase.FindByID(id);

				if (bi != null)
				{
					InvGameItem gi = new InvGameItem(id, bi);
					gi.quality = (InvGameItem.Quality)UnityEngine.Random.Range(0, maxQuality);
					gi.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
					eq.Equip(gi);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}
        // This runs whether or not any items were equipped, so the items are set only once.
        Destroy(this);
    }
}
