// Stand-in for Unity's Transform and RectTransform: a hierarchy whose world position, rotation and
// scale are composed through the parents. No layout engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public bool hasChanged { get; set; } = true;
        public int childCount => children.Count;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Vector3 localPosition
        {
            get => _localPosition;
            set { _localPosition = value; hasChanged = true; }
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set { _localRotation = value; hasChanged = true; }
        }

        public Vector3 localEulerAngles
        {
            get => _localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 localScale
        {
            get => _localScale;
            set { _localScale = value; hasChanged = true; }
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        /// <summary>
        /// Turns by the given euler angles in local space.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
            localRotation = _localRotation * Quaternion.Euler(eulers);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
        }

        public int GetSiblingIndex()
        {
            return _parent == null ? 0 : _parent.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // Root transforms have no sibling order here: this does nothing and GetSiblingIndex
            // gives 0 for them, while Unity orders root objects within their scene.
            if (_parent == null)
                return;
            _parent.children.Remove(this);
            _parent.children.Insert(index, this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(_parent == null ? 0 : _parent.children.Count - 1);
        }

        /// <summary>
        /// Takes the place of another transform on the same object (a RectTransform added).
        /// </summary>
        internal void TakeOver(Transform old)
        {
            _localPosition = old._localPosition;
            _localRotation = old._localRotation;
            _localScale = old._localScale;
            _parent = old._parent;
            if (_parent != null)
                _parent.children[_parent.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (var child in children)
                child._parent = this;
        }
    }

    public class RectTransform : Transform
    {
        private Vector2 _sizeDelta;
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta
        {
            get => _sizeDelta;
            set { _sizeDelta = value; hasChanged = true; }
        }

        public Vector2 pivot
        {
            get => _pivot;
            set { _pivot = value; hasChanged = true; }
        }

        /// <summary>
        /// The local position's x and y: anchors are taken to sit at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
