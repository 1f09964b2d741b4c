// Stand-in for Master Audio (DarkTonic.MasterAudio; the plug-in isn't available here), a sound
// device: it plays nothing, keeps every request to play, fade or stop in MasterAudio.requests
// and prints it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SoundGroupAttribute : Attribute { }

    public class PlaySoundResult { }

    public static class MasterAudio
    {
        public class Request
        {
            public string call;
            public string sound;
            public float volume;
            public Vector3 position;
            public Transform transform;

            public override string ToString()
            {
                return call + " " + sound + " " + volume + " " + (transform != null ? transform.name : position.ToString());
            }
        }

        /// <summary>Every request asked of the device, oldest first.</summary>
        public static readonly List<Request> requests = new List<Request>();

        static PlaySoundResult Log(string call, string sound, float volume, Vector3 position, Transform transform)
        {
            var r = new Request { call = call, sound = sound, volume = volume, position = position, transform = transform };
            requests.Add(r);
            Console.WriteLine("[audio] " + r);
            return new PlaySoundResult();
        }

        /// <summary>
        /// Nothing is heard, and pitch and delaySoundTime are ignored in this stub. Master Audio
        /// plays the group's sound at that pitch after the delay.
        /// </summary>
        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0)
        {
            return Log("PlaySound", sType, volumePercentage, Vector3.zero, null);
        }

        public static PlaySoundResult PlaySound3DAtVector3(string sType, Vector3 sourcePosition, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0, string variationName = null)
        {
            return Log("PlaySound3DAtVector3", sType, volumePercentage, sourcePosition, null);
        }

        public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0, string variationName = null)
        {
            return Log("PlaySound3DAtTransform", sType, volumePercentage, sourceTrans.position, sourceTrans);
        }

        public static PlaySoundResult PlaySound3DFollowTransform(string sType, Transform sourceTrans, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0, string variationName = null)
        {
            return Log("PlaySound3DFollowTransform", sType, volumePercentage, sourceTrans.position, sourceTrans);
        }

        public static bool PlaySound3DFollowTransformAndForget(string sType, Transform sourceTrans)
        {
            Log("PlaySound3DFollowTransformAndForget", sType, 1, sourceTrans.position, sourceTrans);
            return true;
        }

        /// <summary>
        /// In this stub, fadeTime and the stop and reset flags are ignored, and completionCallback
        /// is never called. Master Audio fades over fadeTime and calls the callback when the fade
        /// ends.
        /// </summary>
        public static void FadeSoundGroupToVolume(string sType, float newVolume, float fadeTime, Action completionCallback = null, bool willStopAfterFade = false, bool willResetVolumeAfterFade = false)
        {
            Log("FadeSoundGroupToVolume", sType, newVolume, Vector3.zero, null);
        }

        public static void FadeBusToVolume(string busName, float newVolume, float fadeTime, Action completionCallback = null)
        {
            Log("FadeBusToVolume", busName, newVolume, Vector3.zero, null);
        }

        public static void StopAllOfSound(string sType)
        {
            Log("StopAllOfSound", sType, 0, Vector3.zero, null);
        }

        public static void StopSoundGroupOfTransform(Transform trans, string sType)
        {
            Log("StopSoundGroupOfTransform", sType, 0, trans.position, trans);
        }

        public static void StopAllSoundsOfTransform(Transform trans)
        {
            Log("StopAllSoundsOfTransform", "", 0, trans.position, trans);
        }
    }
}
