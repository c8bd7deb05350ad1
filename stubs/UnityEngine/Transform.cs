// Stand-in for the Unity engine (UnityEngine): the Transform of the scene tree, with local and world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a parent link and a child list on each transform, and derives world position and
    /// rotation by walking up through the parents.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();

        internal Transform parentTransform;

        public Vector3 localPosition;

        public Quaternion localRotation = Quaternion.identity;

        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get
            {
                return this.parentTransform;
            }
            // Keeps the local values, so world placement shifts on reparenting, unlike Unity,
            // whose parent setter keeps world placement.
            set
            {
                Lifecycle.ChangeHierarchy(this.gameObject, () =>
                {
                    if (this.parentTransform != null)
                    {
                        this.parentTransform.children.Remove(this);
                    }
                    this.parentTransform = value;
                    if (value != null)
                    {
                        value.children.Add(this);
                    }
                });
            }
        }

        public int childCount
        {
            get { return this.children.Count; }
        }

        /// <summary>
        /// Ignores parent scale, unlike Unity, whose world position includes it.
        /// </summary>
        public Vector3 position
        {
            get { return this.parent == null ? this.localPosition : this.parent.position + this.parent.rotation * this.localPosition; }
            set { this.localPosition = this.parent == null ? value : Quaternion.Inverse(this.parent.rotation) * (value - this.parent.position); }
        }

        public Quaternion rotation
        {
            get { return this.parent == null ? this.localRotation : this.parent.rotation * this.localRotation; }
            set { this.localRotation = this.parent == null ? value : Quaternion.Inverse(this.parent.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            set { this.localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Transform GetChild(int _index)
        {
            return this.children[_index];
        }

        public Transform Find(string _path)
        {
            Transform t = this;
            foreach (string part in _path.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public Transform FindChild(string _name)
        {
            return this.Find(_name);
        }

        public void RotateAround(Vector3 _point, Vector3 _axis, float _angle)
        {
            Quaternion q = Quaternion.AngleAxis(_angle, _axis);
            this.position = _point + q * (this.position - _point);
            this.rotation = q * this.rotation;
        }

        public void LookAt(Transform _target)
        {
            this.rotation = Quaternion.LookRotation(_target.position - this.position);
        }

        public IEnumerator GetEnumerator()
        {
            return this.children.ToArray().GetEnumerator();
        }
    }
}
