// Stand-in for Unity's Camera: the projection between world, viewport and screen points. The
// camera looks along its forward axis from its transform; orthographic by default (a 2D game's
// camera; Unity's own default is perspective), its view fills the screen (Screen.width x
// Screen.height). Nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> s_all = new List<Camera>();

        [SerializeField] bool m_Orthographic = true;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_FieldOfView = 60f;

        public Camera() { s_all.Add(this); }

        /// <summary>The first active, enabled camera whose object is tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                s_all.RemoveAll(c => c.m_destroyed);
                foreach (Camera c in s_all)
                    if (c.m_gameObject != null && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        /// <summary>Half the view's height in world units (orthographic).</summary>
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        /// <summary>x, y from 0 to 1 across the view; z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeightAt(local.z);
            if (halfHeight == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (2f * halfHeight * aspect) + 0.5f, local.y / (2f * halfHeight) + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeightAt(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfHeight * aspect, (position.y - 0.5f) * 2f * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>x, y in pixels from the bottom left; z the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }

        /// <summary>Half the view's height, in world units, at this distance from the camera.</summary>
        float HalfHeightAt(float distance)
        {
            if (m_Orthographic) return m_OrthographicSize;
            return distance * (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        }
    }
}
