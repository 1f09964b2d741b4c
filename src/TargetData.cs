/*
 * A serializable record of one minigame target: its component, kind, value, and whether it is in
 * use or dynamic.
 */
using System;

[Serializable]
public class TargetData
{
	public MinigameTargetComponent obj;
	public MiniGameTargetType type;
	public bool inUse;
	public bool dynamic;
	public int value;
}
