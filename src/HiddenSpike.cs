/*
 * Spawns a sheathed spike on a chunk's shape and slides the spike with the shape's inflateValue.
 * It switches the child collider off once the shape has inflated far enough. Touching it while the
 * collider is on kills the player.
 */
using UnityEngine;

public class HiddenSpike : AttachedItem {
    public GameObject spike;
    BoxCollider2D collider;

    public static void create(float x, float y, float rotation, Chunk chunk, Shape shape)
    {
        GameObject go = GameObject.Instantiate(GameController.instance.spike_sheath_pref);
        go.GetComponent<HiddenSpike>().chunk = chunk;
        go.GetComponent<HiddenSpike>().shape = shape;
        go.GetComponent<HiddenSpike>().depth = -2.5f;
        go.transform.parent = chunk.gameObject.transform;
        go.transform.localPosition = new Vector3(x, y, -4);
        Quaternion q = Quaternion.Euler(new Vector3(0, 0, rotation));
        go.transform.localRotation = q;
    }


    // Use this for initialization
    void Start () {
        base.Start();
        collider = GetComponentInChildren<BoxCollider2D>();
    }
	
	void FixedUpdate () {
        base.FixedUpdate();
        // The spike sits at y 0.84 when inflateValue is 0 and at -1.11 when it is 1.
        spike.transform.localPosition = new Vector3(spike.transform.localPosition.x, 0.84f - inflateValue * 1.95f, 5);

        // The collider is off from inflateTimer 4 or when inflateValue exceeds 0.7, so contact
        // kills only at low inflation.
        if (shape.inflateTimer >= 4 || inflateValue > 0.7f)
        {
            collider.enabled = false;
        }
        else
        {
            collider.enabled = true;
        }
	}

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Player")
        {
            GameController.instance.character.die();
        }
    }
}
