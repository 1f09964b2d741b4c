using UnityEngine;

/// <summary>
/// The player: the hand, hiding, blocking, and the action check. Each frame, while it can check
/// and isn't blocked, a ray from the look camera up to VariablesGlobales.distanceToInteract finds
/// the interactuable element that the action would touch.
/// </summary>
public class PlayerController : MonoBehaviour
{
	public bool blocked;
	public bool canCheckAction = true;
	public bool isHidden;
	public bool hasObjectOnHand;
	public TakeableObject objectOnHand;
	public Transform hand;
	public Transform feetPosition;
	public Transform eyesTrans;
	public TouchableElement actionTarget;
	public TouchableElement hideout;

	void Update()
	{
		actionTarget = null;
		if (!canCheckAction || blocked)
		{
			return;
		}
		Transform look = SimpleSmoothMouseLook.instance.transform;
		RaycastHit hit;
		if (Physics.Raycast(look.position, look.forward, out hit, VariablesGlobales.distanceToInteract))
		{
			TouchableElement element = hit.collider.GetComponent<TouchableElement>();
			if (element != null && element.interactuable)
			{
				actionTarget = element;
			}
			if (element is TakeableObject)
			{
				TipsManager.instance.OnSeenItem(((TakeableObject)element).id);
			}
		}
	}

	/// <summary>
	/// The action input: touches the element looked at.
	/// </summary>
	public void OnAction()
	{
		if (actionTarget != null && actionTarget.interactuable && !blocked)
		{
			actionTarget.Touched(true);
		}
	}

	public void BlockPlayer()
	{
		blocked = true;
		GetComponent<PlayerMovement>().enabled = false;
	}
}
