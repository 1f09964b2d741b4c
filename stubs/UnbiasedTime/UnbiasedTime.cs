// Stand-in for Unbiased Time (the plug-in isn't available here): the current time of the game's
// world, the moment the process started plus the game time stepped since.
using System;

public class UnbiasedTime
{
    static readonly DateTime started = DateTime.Now;

    public static UnbiasedTime Instance { get; } = new UnbiasedTime();

    public DateTime Now()
    {
        return started + TimeSpan.FromSeconds(UnityEngine.Time.stepped);
    }
}
