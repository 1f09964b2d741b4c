using UnityEngine;

public class TombsManager : MonoBehaviour
{
	public static TombsManager instance;

	public StonesBehaviour stonesBehaviour;

	void Awake()
	{
		instance = this;
	}

	public void OpenCemetery()
	{
	}
}
