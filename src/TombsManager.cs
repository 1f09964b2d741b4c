using UnityEngine;

/// <summary>
/// The cemetery: the last chapter opens it.
/// </summary>
public class TombsManager : MonoBehaviour
{
	public static TombsManager instance;

	public StonesBehaviour stonesBehaviour;
	public GameObject openedCemetery;

	void Awake()
	{
		instance = this;
	}

	public void OpenCemetery()
	{
		openedCemetery.SetActive(true);
	}
}
