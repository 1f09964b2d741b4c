using UnityEngine;

/// <summary>
/// Anything the player (or a nun) can touch. Every touchable is initialized once when the scene
/// starts, after every Awake.
/// </summary>
public class TouchableElement : MonoBehaviour
{
	public bool interactuable = true;
	public bool startInteractuable = true;

	void Start()
	{
		Initialize();
	}

	public virtual void Initialize()
	{
		interactuable = startInteractuable;
	}

	public virtual void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
	}
}
