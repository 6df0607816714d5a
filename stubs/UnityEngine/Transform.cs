// Stand-in for the Unity engine's Transform (UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        Self = 1,
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t._parent != null)
                {
                    t = t._parent;
                }
                return t;
            }
        }

        public int childCount => _children.Count;

        public Transform GetChild(int index) => _children[index];

        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set => _localRotation = value;
        }

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// Multiplies the scales axis by axis and ignores rotation, whereas Unity derives
        /// lossyScale from the full world matrix.
        /// </summary>
        internal Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = _localRotation * Vector3.Scale(_localScale, point) + _localPosition;
            return _parent == null ? p : _parent.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = _parent == null ? point : _parent.InverseTransformPoint(point);
            p = Quaternion.Inverse(_localRotation) * (p - _localPosition);
            return new Vector3(Div(p.x, _localScale.x), Div(p.y, _localScale.y), Div(p.z, _localScale.z));
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        internal Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == (object)_parent)
            {
                return;
            }
            for (Transform t = parent; t != null; t = t._parent)
            {
                if (t == (object)this)
                {
                    Debug.LogError("Can't make a transform a child of itself.");
                    return;
                }
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool was = _gameObject.activeInHierarchy;
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (parent != null && parent._gameObject._isPrefab != _gameObject._isPrefab && !_gameObject._isPrefab)
            {
                Engine.MakePrefab(_gameObject);
            }
            bool now = _gameObject.activeInHierarchy;
            if (!was && now)
            {
                Engine.Activate(_gameObject);
            }
            else if (was && !now)
            {
                Engine.Deactivate(_gameObject);
            }
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t._children)
                {
                    if (c.name == part)
                    {
                        found = c;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                t = found;
            }
            return t;
        }

        internal bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t._parent)
            {
                if (t == (object)parent)
                {
                    return true;
                }
            }
            return false;
        }

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f)
            {
                rotation = Quaternion.LookRotation(d);
            }
        }

        public void Translate(Vector3 translation)
        {
            position += TransformDirection(translation);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(xAngle, yAngle, zAngle);
            if (relativeTo == Space.Self)
            {
                _localRotation = _localRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        internal void ReplaceWith(Transform replacement)
        {
            GameObject go = _gameObject;
            replacement._gameObject = go;
            replacement._parent = _parent;
            replacement._localPosition = _localPosition;
            replacement._localRotation = _localRotation;
            replacement._localScale = _localScale;
            if (_parent != null)
            {
                _parent._children[_parent._children.IndexOf(this)] = replacement;
            }
            foreach (Transform c in _children)
            {
                c._parent = replacement;
                replacement._children.Add(c);
            }
            _children.Clear();
            go._components[go._components.IndexOf(this)] = replacement;
            go._transform = replacement;
            _destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        internal Vector2 _anchoredPosition;
        internal Vector2 _sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get => _anchoredPosition;
            // The value is copied straight into localPosition, ignoring the anchors and pivot that
            // Unity's anchoredPosition is measured from.
            set
            {
                _anchoredPosition = value;
                _localPosition = new Vector3(value.x, value.y, _localPosition.z);
            }
        }

        public Vector2 sizeDelta
        {
            get => _sizeDelta;
            set => _sizeDelta = value;
        }
    }
}
