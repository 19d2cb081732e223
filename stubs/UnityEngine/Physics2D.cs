// Stand-in for the Unity engine (UnityEngine.Physics2D, Collider2D, BoxCollider2D, LayerMask): point queries over 2D colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            int i = Array.IndexOf(s_Names, layerName);
            return string.IsNullOrEmpty(layerName) ? -1 : i;
        }

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) m |= 1 << l;
            }
            return m;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        public abstract Bounds bounds { get; }

        internal Vector3 WorldCenter
        {
            get
            {
                Vector3 p = transform.position;
                Vector3 s = transform.lossyScale;
                return new Vector3(p.x + m_Offset.x * s.x, p.y + m_Offset.y * s.y, p.z);
            }
        }

        public virtual bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        // Added beside a SpriteRenderer, the box takes the sprite's bounds, as in Unity; on a RectTransform
        // it is left at zero size, which means "the rect's sizeDelta".
        internal override void OnAdded()
        {
            if (transform is RectTransform) m_Size = Vector2.zero;
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr != null && sr.sprite != null)
            {
                Bounds b = sr.sprite.bounds;
                m_Size = new Vector2(b.size.x, b.size.y);
                offset = new Vector2(b.center.x, b.center.y);
            }
        }

        public override Bounds bounds
        {
            get
            {
                Vector2 sz = m_Size;
                RectTransform rt = transform as RectTransform;
                if (sz == Vector2.zero && rt != null) sz = rt.sizeDelta;
                Vector3 s = transform.lossyScale;
                return new Bounds(WorldCenter, new Vector3(Math.Abs(sz.x * s.x), Math.Abs(sz.y * s.y), 0f));
            }
        }
    }

    public static class Physics2D
    {
        // Active, enabled colliders whose layer is in the mask and which contain the point (z is ignored), in scene order.
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = -1, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var r = new List<Collider2D>();
            foreach (GameObject go in World.AllInScene())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                    if (c.enabled && c.OverlapPoint(point)) r.Add(c);
            }
            return r.ToArray();
        }
    }
}
