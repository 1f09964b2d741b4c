using UnityEngine;

public class PrefabReferences : MonoBehaviour
{
	public static PrefabReferences instance;

	void Awake()
	{
		instance = this;
	}

	public void CreateExplosion(Vector3 pos)
	{
	}
}
