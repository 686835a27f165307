using UnityEngine;

/// <summary>
/// Opens its gate when the player touches it.
/// </summary>
public class GateButton : MonoBehaviour
{
	public Gate gate;

	private void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.gameObject.tag == "Player")
		{
			this.gate.open();
		}
	}
}
