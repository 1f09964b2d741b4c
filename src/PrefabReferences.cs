/*
 * Spawns an explosion at a point: the effect prefab and a 3D sound there, then each active
 * ChickenBehaviour gets TryExplodeChicken, the nuns get noise out to explosionNoiseDistance, and
 * the driver nun is told.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class PrefabReferences : MonoBehaviour
{
	public static PrefabReferences instance;

	public GameObject explosionPrefab;
	public float explosionNoiseDistance = 40f;

	void Awake()
	{
		instance = this;
	}

	public void CreateExplosion(Vector3 pos)
	{
		Instantiate(explosionPrefab, pos, Quaternion.identity);
		MasterAudio.PlaySound3DAtVector3("explosion", pos);
		foreach (ChickenBehaviour chicken in FindObjectsOfType<ChickenBehaviour>())
		{
			chicken.TryExplodeChicken(pos);
		}
		NunsManager.instance.AddNoise(pos, explosionNoiseDistance);
		NunDriverController.instance.OnExplode(pos);
	}
}
