using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// An ambient sound group heard while the player is in any of its zones.
/// </summary>
public class CustomAmbientAudio : MonoBehaviour
{
	[SoundGroup]
	public string soundGroup;
	public float volume = 1f;
	public float fadeTime = 1f;
	public List<CustomAmbientAudioZone> zones;

	int zonesIn;

	void Awake()
	{
		foreach (CustomAmbientAudioZone zone in zones)
		{
			zone.main = this;
		}
	}

	public void OnEnterZone()
	{
		if (zonesIn++ == 0)
		{
			MasterAudio.FadeSoundGroupToVolume(soundGroup, volume, fadeTime);
		}
	}

	public void OnExitZone()
	{
		if (--zonesIn == 0)
		{
			MasterAudio.FadeSoundGroupToVolume(soundGroup, 0, fadeTime);
		}
	}
}
