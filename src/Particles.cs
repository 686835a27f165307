using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools the particle objects, reusing clones that were removed, and holds the border objects whose four materials
/// change with the theme.
/// </summary>
public class Particles : MonoBehaviour
{
	public static Particles instance = null;

	public GameObject[] dustParticles;

	public GameObject[] gemDispenserParticles;

	public Material borderMaterial;

	public GameObject[] borders;

	/// <summary>
	/// Live clones allowed for each prefab.
	/// </summary>
	private const int MAX_PARTICLES = 40;

	private Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	public static Particles getSharedInstance()
	{
		if (instance == null)
		{
			GameObject go = new GameObject("particles");
			instance = go.AddComponent<Particles>();
		}
		return instance;
	}

	private void Awake()
	{
		instance = this;
		// 240 borders in four bands of 60 (stone, normal top, side, bottom); each band shares one material.
		this.borders = new GameObject[240];
		Material bandMaterial = null;
		for (int i = 0; i < 240; i++)
		{
			if (i % 60 == 0)
			{
				bandMaterial = new Material(this.borderMaterial);
			}
			this.borders[i] = new GameObject("border");
			this.borders[i].transform.parent = base.transform;
			this.borders[i].AddComponent<MeshRenderer>().sharedMaterial = bandMaterial;
		}
	}

	/// <summary>
	/// Reuses a removed clone of prefabs[index], or makes one while fewer than 40 are live; null when none is free.
	/// </summary>
	public GameObject addParticle(GameObject[] prefabs, int index, Vector3 pos, Transform parent)
	{
		GameObject prefab = prefabs[index];
		if (!this.pools.TryGetValue(prefab, out List<GameObject> pool))
		{
			pool = new List<GameObject>();
			this.pools[prefab] = pool;
		}
		pool.RemoveAll(p => p == null);
		GameObject go = pool.Find(p => !p.activeSelf);
		if (go == null)
		{
			if (pool.Count >= MAX_PARTICLES)
			{
				return null;
			}
			go = Instantiate(prefab);
			pool.Add(go);
		}
		go.transform.parent = parent;
		go.transform.position = pos;
		go.SetActive(true);
		return go;
	}

	public void removeParticle(GameObject go)
	{
		go.SetActive(false);
	}
}
