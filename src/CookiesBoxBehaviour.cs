/*
 * A takeable box that breaks open when it lands on the floor from far enough. It records the
 * highest point reached while its rigidbody is non-kinematic and measures the drop on each
 * collision. Once broken, it frees its lid and the key inside as physics objects.
 */
using UnityEngine;

public class CookiesBoxBehaviour : TakeableObject {

	public GameObject masterKey;
	public Transform tapa;

	bool box_broken = false;

	public float lastMaxHeight;

	public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
		base.Touched (byPlayer, trapPlayer);
	}

	public override void OnReleaseItem ()
	{
		base.OnReleaseItem ();
		// Releasing resets the reference to the release height, so the drop counts from here or
		// from any higher point reached afterwards.
		lastMaxHeight = transform.position.y;
	}

	private void LateUpdate()
	{
		if (!box_broken && !rb.isKinematic) {
			if (transform.position.y > lastMaxHeight)
				lastMaxHeight = transform.position.y;
		}
	}

	void OnCollisionEnter(Collision col)
	{
		if (!box_broken) {
			// This is the absolute gap between the peak and the impact height; for example, a peak
			// of 5.5 and a floor impact at 1 gives 4.5, which breaks the box.
			float fallHeight = Mathf.Max (lastMaxHeight, transform.position.y) - Mathf.Min (lastMaxHeight, transform.position.y);
			if (col.collider.tag == "Floor") {
				// A floor hit resets the peak, so later bounces measure from the floor rather than
				// from the original drop.
				lastMaxHeight = transform.position.y;
			}
			// Only floor impacts of 4 or more break it; any other impact above 1.25 just shows a
			// hint.
			if (fallHeight >= 4 && col.collider.tag == "Floor") {
				OnBreakBox ();
			} else if (fallHeight > 1.25f) {
				MessagesManager.instance.ShowMessage ("cookies_box_try_message", 5f);
			}
		}
		// Noise and impact sound are handled on every collision except those with a Nun, whether
		// or not the box is broken.
		if(col.collider.tag != "Nun") NunsManager.instance.OnDidNoiseWithObject(col.contacts[0].point, noiseDistance);

		if(col.impulse.magnitude > minForceForPlayingSound && fallSound != "" && col.collider.tag != "Nun")
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3 (fallSound, transform.position + Vector3.up * 0.2f);
	}

	public void OnBreakBox()
	{
		MessagesManager.instance.ShowMessage ("cookies_box_opened_message", 5f);
		AnalyticsController.instance.OnSolvePuzzle ("CookiesBox", 0);

		box_broken = true;
		tapa.parent = null;
		tapa.GetComponent<BoxCollider> ().enabled = true;
		tapa.GetComponent<Rigidbody> ().isKinematic = false;
		tapa.GetComponent<Rigidbody> ().collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		if(masterKey != null)
		{
			masterKey.transform.parent = null;
			masterKey.GetComponent<Rigidbody>().isKinematic = false;
			masterKey.GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            masterKey.SetActive(true);
		}
        TipsManager.instance.OnUsedItem(id);
	}
}
