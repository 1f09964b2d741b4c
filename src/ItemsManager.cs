using UnityEngine;

/// <summary>
/// Puts an item back where it started, free to be taken again. items is indexed by itemName.
/// </summary>
public class ItemsManager : MonoBehaviour
{
	public static ItemsManager instance;

	public TakeableObject[] items;

	Transform[] parents;
	Vector3[] positions;
	Quaternion[] rotations;

	void Awake()
	{
		instance = this;
		parents = new Transform[items.Length];
		positions = new Vector3[items.Length];
		rotations = new Quaternion[items.Length];
		for (int i = 0; i < items.Length; i++)
		{
			parents[i] = items[i].transform.parent;
			positions[i] = items[i].transform.position;
			rotations[i] = items[i].transform.rotation;
		}
	}

	public void ReorderItem(itemName item)
	{
		int i = (int)item;
		items[i].Release();
		items[i].transform.parent = parents[i];
		items[i].transform.position = positions[i];
		items[i].transform.rotation = rotations[i];
	}
}
