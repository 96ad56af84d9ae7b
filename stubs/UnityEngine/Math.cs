// Stand-in for the Unity engine (UnityEngine): vectors, colours, rects, Mathf and RectTransform.
// Not the engine itself: no anchors, pivots or layout beyond what the scripts read.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Being record structs, these compare exactly with ==, unlike Unity's Vector2, Vector3 and
    /// Color, whose == treats values within a small epsilon as equal.
    /// </summary>
    public record struct Vector2(float x, float y) {
        public static Vector2 zero => default;

        public static Vector2 one => new Vector2(1, 1);

        public Vector2 normalized {
            get {
                var magnitude = MathF.Sqrt(x * x + y * y);
                return magnitude > 1e-5f ? new Vector2(x / magnitude, y / magnitude) : zero;
            }
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z) {
        public static Vector3 zero => default;

        public static Vector3 right => new Vector3(1, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public record struct Color(float r, float g, float b, float a) {
        public static Color white => new Color(1, 1, 1, 1);
    }

    public record struct Rect(float width, float height);

    public static class Mathf {
        public static float Abs(float f) => MathF.Abs(f);

        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    /// <summary>
    /// Every object's transform. Positions are plain offsets from the parent's position.
    /// </summary>
    public sealed class RectTransform : Component {
        internal readonly List<RectTransform> children = new List<RectTransform>();

        [SerializeField]
        private Vector3 m_LocalPosition;

        [SerializeField]
        private Vector2 m_SizeDelta = new Vector2(100, 100);

        public RectTransform parent { get; private set; }

        public int childCount => children.Count;

        public RectTransform GetChild(int index) => children[index];

        public Vector3 localPosition {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Vector2 anchoredPosition {
            get => m_LocalPosition;
            set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
        }

        public Vector3 position {
            get => parent == null ? m_LocalPosition : parent.position + m_LocalPosition;
            set => m_LocalPosition = parent == null ? value : value - parent.position;
        }

        public Vector2 sizeDelta {
            get => m_SizeDelta;
            set => m_SizeDelta = value;
        }

        public Rect rect => new Rect(m_SizeDelta.x, m_SizeDelta.y);

        /// <summary>
        /// Keeps the local position; the object wakes or sleeps with its new parent.
        /// </summary>
        public void SetParent(RectTransform newParent) {
            // Unlike Unity's one-argument SetParent, which keeps the world position, the local
            // position stays here, so the world position shifts with the new parent.
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            gameObject.Refresh();
        }

        public void SetAsLastSibling() {
            parent?.children.Remove(this);
            parent?.children.Add(this);
        }
    }
}
