using UnityEngine;

/// <summary>
/// Shows its message when touched while interactuable.
/// </summary>
public class TouchableMessage : TouchableElement
{
	public string messageKey;

	public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
		if (interactuable)
		{
			MessagesManager.instance.ShowMessage(messageKey);
		}
	}
}
