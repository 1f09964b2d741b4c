using UnityEngine;

public class TouchableChickenMachine : TouchableElement
{
	public static TouchableChickenMachine instance;

	public bool hasChicken;
	public ChickenBehaviour currentChicken;
	public bool hasFood;
	public bool usedVideo;

	void Awake()
	{
		instance = this;
	}

	public void OnClickButtonManually()
	{
	}

	public void OnFinishFood()
	{
	}

	public void QuitChicken()
	{
	}
}
