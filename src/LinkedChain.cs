using UnityEngine;

/// <summary>
/// A chain hanging from a wall with an item at its end. Chains can share one item.
/// </summary>
public class LinkedChain : MonoBehaviour
{
	public GameObject attachedItem_pref;

	public Vector2 attachedItemOffset;

	private AttachedItem attachedItem;

	/// <summary>
	/// Places the chain and makes its item beside it, under the same parent, at attachedItemOffset.
	/// </summary>
	public void init(Chunk chunk, Vector3 localPos, Shape shape)
	{
		base.transform.localPosition = localPos;
		GameObject go = (this.attachedItem_pref != null) ? Instantiate(this.attachedItem_pref) : new GameObject("attached item");
		go.transform.parent = base.transform.parent;
		go.transform.localPosition = this.attachedItemOffset;
		this.attachedItem = go.GetComponent<AttachedItem>();
		if (this.attachedItem == null)
		{
			this.attachedItem = go.AddComponent<AttachedItem>();
		}
		this.attachedItem.chunk = chunk;
		this.attachedItem.shape = shape;
	}

	public AttachedItem getAttachedItem()
	{
		return this.attachedItem;
	}

	/// <summary>
	/// Takes the given item, destroying its own when that is another.
	/// </summary>
	public void setAttachedItem(AttachedItem item)
	{
		if (this.attachedItem != null && this.attachedItem != item)
		{
			Destroy(this.attachedItem.gameObject);
		}
		this.attachedItem = item;
	}
}
