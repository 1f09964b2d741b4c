using UnityEngine;

public class ItemsManager : MonoBehaviour
{
	public static ItemsManager instance;

	void Awake()
	{
		instance = this;
	}

	public void ReorderItem(itemName item)
	{
	}
}
