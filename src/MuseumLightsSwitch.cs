/// <summary>
/// The bunker's light switch.
/// </summary>
public class MuseumLightsSwitch : TouchableElement
{
	public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
		MuseumBehaviour.instance.TurnOnLights();
	}
}
