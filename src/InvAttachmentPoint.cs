using UnityEngine;

/// <summary>
/// Helper script that can have its game object activated by equipment.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	/// <summary>
	/// Equipment slot to attach to.
	/// </summary>

	public InvBaseItem.Slot slot;

	GameObject mPrefab = null;
	GameObject mChild = null;

	/// <summary>
	/// Attach a new prefab to this attachment point.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// Passing the current prefab again does nothing and returns the existing child.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null)
			{
				Destroy(mChild);
			}

			if (mPrefab != null)
			{
				var t = transform;
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				var child = mChild.transform;
				// The child is reset to the identity local transform, so the prefab's own
				// position, rotation and scale are not kept.
				child.parent = t;
				child.localPosition = Vector3.zero;
				child.localRotation = Quaternion.identity;
				child.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
