// Stand-in for Volumetric Light Beam (VLB; the plug-in isn't available here): a plain component.
using UnityEngine;

namespace VLB
{
    public class VolumetricLightBeam : MonoBehaviour
    {
        public Color color = Color.white;
        public float spotAngle = 35;
    }
}
