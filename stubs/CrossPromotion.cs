// Stand-in for the cross-promotion plugin: asking for the more-games page only logs it.
using UnityEngine;

public class CrossPromotion
{
	private static CrossPromotion shared;

	public static CrossPromotion instance
	{
		get { return shared ?? (shared = new CrossPromotion()); }
	}

	public void OpenMoreRalnozo()
	{
		Debug.Log("services: more games page asked for");
	}
}
