/*
 * Applies per-difficulty camera, fog, nun sight and interaction settings once at scene start,
 * reading the global difficulty mode. Fog distances are first set to 2.5–5.5, then the matching
 * mode sets the camera far clip, the nun detection distance and a fixed 1.6 interaction distance
 * before returning early. Every mode except EXTREME turns fog off. If no mode matches, only the
 * fog distances change.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
public class DifficultyManager : MonoBehaviour {

	public Camera mainCamera;
	void Start () {

		// These defaults only matter under EXTREME or an unmatched mode, since every other mode
		// switches fog off.
		RenderSettings.fogStartDistance = 2.5f;
		RenderSettings.fogEndDistance = 5.5f;

		if (VariablesGlobales.difficultyMode == (int)Difficulty.GHOST)
		{
            mainCamera.farClipPlane = 40;

            // GHOST, NORMAL and EASY let nuns see the player at 15; HARD and EXTREME use 5.
            NunsManager.instance.SetDistanceToSeePlayer(15);

            VariablesGlobales.distanceToInteract = 1.6f;

            RenderSettings.fog = false;

            return;
		}

        
        if (VariablesGlobales.difficultyMode == (int)Difficulty.EXTREME)
		{
            // Far clip of 8 equals the fog end of 8 set below.
            mainCamera.farClipPlane = 8;

            NunsManager.instance.SetDistanceToSeePlayer(5);

            VariablesGlobales.distanceToInteract = 1.6f;
            // EXTREME leaves RenderSettings.fog as it was and only widens the fog end from 5.5 to
            // 8.
            RenderSettings.fogStartDistance = 2.5f;
            RenderSettings.fogEndDistance = 8f;

            return;
		}

        if (VariablesGlobales.difficultyMode == (int)Difficulty.HARD)
		{
            mainCamera.farClipPlane = 40;

            NunsManager.instance.SetDistanceToSeePlayer(5);

            VariablesGlobales.distanceToInteract = 1.6f;

            RenderSettings.fog = false;

            return;
		}

        if (VariablesGlobales.difficultyMode == (int)Difficulty.NORMAL)
		{
            mainCamera.farClipPlane = 40;

            NunsManager.instance.SetDistanceToSeePlayer(15);

            VariablesGlobales.distanceToInteract = 1.6f;

            RenderSettings.fog = false;
            return;
		}

        if (VariablesGlobales.difficultyMode == (int)Difficulty.EASY)
		{
            mainCamera.farClipPlane = 40;

            RenderSettings.fog = false;

            NunsManager.instance.SetDistanceToSeePlayer(15);

            VariablesGlobales.distanceToInteract = 1.6f;
            return;
		}
	}

    public void EnableFog()
	{
	}
}
