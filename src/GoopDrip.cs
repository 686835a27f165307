/*
 * Places a group of hanging chains at a local position in a chunk and makes them share one
 * attached item. init must run first, because it stores the chunk before the chains are built.
 */
using UnityEngine;

public class GoopDrip : MonoBehaviour
{
    public LinkedChain[] goopDrips;

    public bool repositionOnEdge;
    public bool constantDist;

    Chunk chunk;
    
	// Use this for initialization
	public void init (Chunk _chunk, Vector3 localPos, Shape shape)
	{
        chunk = _chunk;

        transform.localPosition = localPos;

        initRopes(shape);
	}

    void initRopes(Shape shape)
    {
        for (int i = 0; i < goopDrips.Length; i++)
        {
            if (goopDrips[0].attachedItem_pref != null)
            {
                goopDrips[i].attachedItemOffset = new Vector2(goopDrips[i].transform.localPosition.x, -1.4f);
            }
            else
            {
                goopDrips[i].attachedItemOffset = new Vector2(goopDrips[i].transform.localPosition.x, 0);
            }
            // Each chain is initialised at its own local x and y. Its item offset uses that x,
            // with y -1.4 when the first chain has an item prefab and 0 otherwise.
            goopDrips[i].init(chunk, new Vector3(goopDrips[i].transform.localPosition.x, goopDrips[i].transform.localPosition.y, 0), shape);

            if (i == 0)
            {
                goopDrips[i].getAttachedItem().repositionOnEdge = repositionOnEdge;
                goopDrips[i].getAttachedItem().constantDist = constantDist;
            }   

            if (i > 0)
            {
                // Later chains take the first chain's item, which the first chain's init must have
                // created before the loop reaches index 1.
                goopDrips[i].setAttachedItem(goopDrips[0].getAttachedItem());
            }
        }
    }
}
