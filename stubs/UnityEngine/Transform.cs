// Stand-in for the Unity engine: Transform (parent/children, local and world position, rotation, scale, Find by path).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 _localPosition = Vector3.zero;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        internal Transform()
        {
        }

        public bool hasChanged { get; set; }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set
            {
                _localPosition = value;
                hasChanged = true;
            }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set
            {
                _localRotation = value.normalized;
                hasChanged = true;
            }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set
            {
                _localScale = value;
                hasChanged = true;
            }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(_parent, null) ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { localPosition = ReferenceEquals(_parent, null) ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(_parent, null) ? _localRotation : _parent.rotation * _localRotation; }
            set { localRotation = ReferenceEquals(_parent, null) ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        /// <summary>The world scale (the product of the local scales up the hierarchy).</summary>
        public Vector3 lossyScale
        {
            get { return ReferenceEquals(_parent, null) ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        // ---- hierarchy --------------------------------------------------------------------------

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return _children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= _children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return _children[index];
        }

        /// <summary>Moves this object under p (null: to the scene root), keeping its world placement when worldPositionStays.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _parent) || _engineDestroyed)
            {
                return;
            }
            for (Transform t = p; !ReferenceEquals(t, null); t = t._parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make a transform a child of itself or of one of its children.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool was = _engineGameObject.activeInHierarchy;
            AttachTo(p);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                if (ReferenceEquals(p, null))
                {
                    _localScale = worldScale;
                }
                else
                {
                    Vector3 ps = p.lossyScale;
                    _localScale = new Vector3(SafeDivide(worldScale.x, ps.x), SafeDivide(worldScale.y, ps.y), SafeDivide(worldScale.z, ps.z));
                }
            }
            hasChanged = true;
            bool now = _engineGameObject.activeInHierarchy;
            Engine.ActiveChanged(_engineGameObject, was, now);
        }

        internal void Detach()
        {
            if (!ReferenceEquals(_parent, null))
            {
                _parent._children.Remove(this);
                _parent = null;
            }
            else
            {
                Engine.RemoveRoot(this);
            }
        }

        /// <summary>
        /// Not a Unity member: it only relinks the parent, the child list and the scene roots,
        /// without the loop check, the kept world placement, hasChanged or the active-state notice
        /// that SetParent adds around it.
        /// </summary>
        internal void AttachTo(Transform p)
        {
            if (!ReferenceEquals(_parent, null))
            {
                _parent._children.Remove(this);
            }
            else
            {
                Engine.RemoveRoot(this);
            }
            _parent = p;
            if (ReferenceEquals(p, null))
            {
                Engine.AddRoot(this);
            }
            else
            {
                p._children.Add(this);
            }
        }

        /// <summary>The child at this path ("A/B/C"), inactive children included; null when there is none.</summary>
        public Transform Find(string n)
        {
            if (n == null)
            {
                return null;
            }
            if (n.Length == 0)
            {
                return this;
            }
            return FindPath(n.Split('/'), 0, false);
        }

        /// <summary>
        /// Not a Unity member: the path walk behind Find, where empty parts are skipped and ".."
        /// steps to the parent; with activeOnly set an inactive object ends that branch, and a name
        /// match that fails deeper lets a later sibling of the same name be tried.
        /// </summary>
        internal Transform FindPath(string[] parts, int index, bool activeOnly)
        {
            if (activeOnly && !_engineGameObject.activeInHierarchy)
            {
                return null;
            }
            if (index >= parts.Length)
            {
                return this;
            }
            string part = parts[index];
            if (part.Length == 0)
            {
                return FindPath(parts, index + 1, activeOnly);
            }
            if (part == "..")
            {
                return ReferenceEquals(_parent, null) ? null : _parent.FindPath(parts, index + 1, activeOnly);
            }
            foreach (Transform child in _children)
            {
                if (child._engineGameObject._engineName == part)
                {
                    Transform found = child.FindPath(parts, index + 1, activeOnly);
                    if (!ReferenceEquals(found, null))
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        internal IEnumerable<GameObject> SubtreePreOrder()
        {
            yield return _engineGameObject;
            foreach (Transform child in _children.ToArray())
            {
                foreach (GameObject go in child.SubtreePreOrder())
                {
                    yield return go;
                }
            }
        }

        internal void CollectSubtree(List<GameObject> into)
        {
            into.Add(_engineGameObject);
            for (int i = 0; i < _children.Count; i++)
            {
                _children[i].CollectSubtree(into);
            }
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates a copy of the child list, so reparenting or destroying children during a
            // foreach still visits each original child once; Unity's enumerator reads children by
            // index as it goes, so the same change there can skip children.
            return _children.ToArray().GetEnumerator();
        }

        // ---- space conversions ------------------------------------------------------------------

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return ReferenceEquals(_parent, null) ? v : _parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = ReferenceEquals(_parent, null) ? p : _parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(_localRotation) * (local - _localPosition);
            return new Vector3(SafeDivide(v.x, _localScale.x), SafeDivide(v.y, _localScale.y), SafeDivide(v.z, _localScale.z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        private static float SafeDivide(float a, float b)
        {
            return b == 0.0f ? 0.0f : a / b;
        }

        // ---- movement ---------------------------------------------------------------------------

        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.World)
            {
                position += translation;
            }
            else
            {
                position += TransformDirection(translation);
            }
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers, Space.Self);
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                localRotation = _localRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }
    }

    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }
}
