/*
 * Holds a list of achievement units, which starts empty.
 */
using System.Collections.Generic;

public class AchievementGroup
{
	public List<AchievementUnit> units = new List<AchievementUnit>();
}
