// Stand-in for UnityEngine.Transform (Unity isn't available here): the hierarchy, local and world
// position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            DetachFromParent();
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            gameObject.AwakeTree();
        }

        internal void DetachFromParent()
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = null;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            // The world scale is applied before the world rotation. Under a non-uniformly scaled
            // parent with a rotated child, this gives a different point than Unity, whose matrix
            // chain applies each parent's scale after the child's rotation, so the stub drops the
            // skew Unity would show.
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        public Vector3 InverseTransformDirection(Vector3 d)
        {
            return Quaternion.Inverse(rotation) * d;
        }

        public void LookAt(Vector3 worldPosition)
        {
            if (worldPosition != position) rotation = Quaternion.LookRotation(worldPosition - position);
        }
    }
}
