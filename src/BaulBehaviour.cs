using UnityEngine;

public class BaulBehaviour : TouchableElement
{
	public bool hidden;
	public bool tapaAbierta;
	public bool clothDirty;
	public bool clothInside;
	public GameObject[] dirtyClothPacks;

	public void OnCloseBackDoors()
	{
	}
}
