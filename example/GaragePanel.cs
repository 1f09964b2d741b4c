using UnityEngine;

/// <summary>
/// The garage door's panel as its "open" clip would move it: the stand-in's clips move nothing,
/// so the clip's events take the panel's box out of the way and back.
/// </summary>
public class GaragePanel : MonoBehaviour
{
	void Up() { GetComponent<BoxCollider>().enabled = false; }
	void Down() { GetComponent<BoxCollider>().enabled = true; }
}
