/*
 * Serializable record pairing a CustomCheckBoxBehaviour, an integer id and a content object.
 */
using UnityEngine;

[System.Serializable]
public class DifficultyItem 
{

	public CustomCheckBoxBehaviour item;
	public int id;
	public GameObject content;
}
