using UnityEngine;

/// <summary>
/// An item hung on a wall of a chunk, following the wall's inflating. Base of HiddenSpike, and the item at the end of
/// a LinkedChain.
/// </summary>
public class AttachedItem : MonoBehaviour
{
	public Chunk chunk;

	public Shape shape;

	public float depth;

	public float inflateValue;

	public bool repositionOnEdge;

	public bool constantDist;

	public virtual void Start()
	{
		base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, this.depth);
	}

	public virtual void FixedUpdate()
	{
		this.inflateValue = this.shape.inflateValue;
	}
}
