// Stand-in for the Unity engine: the object tree.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform up;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation;

        public Transform parent => up;

        public int childCount => children.Count;

        List<Transform> Siblings => up is null ? Engine.roots : up.children;

        // Each '/'-separated name is a direct child, inactive ones included. Under scene or prefab
        // data (a blank object) a missing child is made.
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                var child = t.children.FirstOrDefault(c => c.name == part);
                if (child is null && !t.gameObject.blank) return null;
                t = child ?? t.AddBlank(part);
            }
            return t;
        }

        // A blank object makes the children asked for, named by index; its last child (index -1) too.
        public Transform GetChild(int index)
        {
            if (gameObject.blank)
            {
                index = Math.Max(index, 0);
                while (children.Count <= index) AddBlank(children.Count.ToString());
            }
            return children[index];
        }

        Transform AddBlank(string name)
        {
            var child = new GameObject(name, true) { asset = false, blank = true }.transform;
            child.Attach(this);
            return child;
        }

        // Appends as the last child; null makes it a scene root.
        public void SetParent(Transform p) => Engine.Activation(this, () =>
        {
            gameObject.asset = false;
            Attach(p);
        });

        internal void Attach(Transform p)
        {
            Siblings.Remove(this);
            up = p;
            if (p is not null || !gameObject.asset) Siblings.Add(this);
        }

        public int GetSiblingIndex() => Siblings.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            Siblings.Remove(this);
            Siblings.Insert(Math.Max(0, Math.Min(index, Siblings.Count)), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void DetachChildren()
        {
            foreach (var child in children.ToArray()) child.SetParent(null);
        }

        // This object and its descendants; with activeOnly, descendants whose activeSelf is off are left out with their trees.
        internal IEnumerable<Transform> All(bool activeOnly)
        {
            yield return this;
            foreach (var child in children.ToArray())
                if (!activeOnly || child.gameObject.active)
                    foreach (var t in child.All(activeOnly)) yield return t;
        }

        internal override Component Clone(GameObject owner)
        {
            var copy = (Transform)base.Clone(owner);
            copy.up = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 anchoredPosition, anchorMin, anchorMax, pivot, offsetMin, offsetMax;

        // Unity's size of a new UI element.
        Vector2 size = new Vector2(100, 100);

        public Rect rect => new Rect(size.x, size.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) this.size.x = size;
            else this.size.y = size;
        }
    }

    public struct Rect
    {
        internal Rect(float width, float height)
        {
            this.width = width;
            this.height = height;
        }

        public float width { get; }

        public float height { get; }
    }
}
