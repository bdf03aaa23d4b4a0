// Stand-in for Unity's engine (UnityEngine), written for this project; it is not Unity's code.
// Transform (pose in its parent; world pose from the parent chain), RectTransform, RectTransformUtility.
using System.Collections.Generic;

namespace UnityEngine {
    public enum Space {
        World = 0,
        Self = 1
    }

    public class Transform : Component {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        internal Transform() { }

        /// <summary>Takes the place, pose and children of the Transform it replaces (a RectTransform added to an object).</summary>
        internal void TakeOver(Transform old) {
            _localPosition = old._localPosition;
            _localRotation = old._localRotation;
            _localScale = old._localScale;
            _parent = old._parent;
            if (_parent != null) {
                _parent.Children[_parent.Children.IndexOf(old)] = this;
            }
            foreach (var child in old.Children) {
                child._parent = this;
                Children.Add(child);
            }
            old.Children.Clear();
            old._destroyed = true;
        }

        public Transform parent {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root => _parent == null ? this : _parent.root;

        public int childCount => Children.Count;

        public Transform GetChild(int index) => Children[index];

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>Moves under <paramref name="p"/> (null: to the scene root), keeping the world pose when <paramref name="worldPositionStays"/>.</summary>
        public void SetParent(Transform p, bool worldPositionStays) {
            if (p == this || p == _parent) {
                return;
            }
            var position = this.position;
            var rotation = this.rotation;
            var scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            DetachFromParent();
            if (p != null) {
                _parent = p;
                p.Children.Add(this);
            }
            if (worldPositionStays) {
                this.position = position;
                this.rotation = rotation;
                var ps = _parent == null ? Vector3.one : _parent.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != gameObject.activeInHierarchy) {
                EngineHost.ActiveChanged(gameObject, !wasActive);
            }
        }

        internal void DetachFromParent() {
            _parent?.Children.Remove(this);
            _parent = null;
        }

        /// <summary>Finds a descendant by name or path ("A/B"), inactive ones too; where nothing holds the path, a blank placeholder is made there (the scene rule).</summary>
        public Transform Find(string n) {
            var t = this;
            foreach (var part in n.Split('/')) {
                if (part.Length == 0) {
                    continue;
                }
                t = t.Child(part) ?? GameObject.Placeholder(part, t).transform;
            }
            return t;
        }

        /// <summary>The descendant at that path, or null.</summary>
        internal Transform FindExisting(string path) {
            var t = this;
            foreach (var part in path.Split('/')) {
                if (part.Length > 0 && (t = t.Child(part)) == null) {
                    return null;
                }
            }
            return t;
        }

        private Transform Child(string name) {
            foreach (var c in Children) {
                if (c.gameObject.name == name) {
                    return c;
                }
            }
            return null;
        }

        public Vector3 localPosition {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Quaternion localRotation {
            get => _localRotation;
            set => _localRotation = Quaternion.Normalize(value);
        }

        public Vector3 localScale {
            get => _localScale;
            set => _localScale = value;
        }

        public Vector3 localEulerAngles {
            get => _localRotation.eulerAngles;
            set => _localRotation = Quaternion.Euler(value);
        }

        public Vector3 position {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = Quaternion.Normalize(_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value);
        }

        /// <summary>The world scale, as the product of the local scales (exact while no parent is rotated and skewed).</summary>
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) {
            var inParent = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return _parent == null ? inParent : _parent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 p) {
            var inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        /// <summary>Moves by <paramref name="translation"/>, along the object's own axes for Space.Self.</summary>
        public void Translate(Vector3 translation, Space relativeTo = Space.Self) {
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        }

        /// <summary>Rotates by Euler angles (Z, then X, then Y) about the local or world axes.</summary>
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) {
                localRotation = _localRotation * q;
            } else {
                rotation = q * rotation;
            }
        }

        /// <summary>Rotates by <paramref name="angle"/> degrees about <paramref name="axis"/>, taken in local or world space.</summary>
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) {
            if (relativeTo == Space.Self) {
                localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
            } else {
                rotation = Quaternion.AngleAxis(angle, axis) * rotation;
            }
        }

        /// <summary>Rotates about the world axis through <paramref name="point"/>, moving the position with it.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle) {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    /// <summary>
    /// A Transform with a 2D rectangle. Plain: there is no layout, so anchoredPosition3D is the local position
    /// and the rectangle is sizeDelta around the pivot.
    /// </summary>
    public sealed class RectTransform : Transform {
        internal RectTransform() { }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector3 anchoredPosition3D {
            get => localPosition;
            set => localPosition = value;
        }

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    /// <summary>Screen and rectangle conversions. With no camera (an overlay canvas) screen points are world points.</summary>
    public static class RectTransformUtility {
        /// <summary>The point of the rectangle's plane under <paramref name="screenPoint"/>, in the rectangle's local space.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world)) {
                return false;
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        private static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint) {
            worldPoint = screenPoint;
            if (cam == null) {
                return true;
            }
            var ray = cam.ScreenPointToRay(screenPoint);
            var normal = rect.rotation * -Vector3.forward;
            float denom = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(denom) < 1e-6f) {
                return false;
            }
            float t = Vector3.Dot(rect.position - ray.origin, normal) / denom;
            worldPoint = ray.GetPoint(t);
            return t >= 0f;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) =>
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local) && rect.rect.Contains(local);
    }
}
