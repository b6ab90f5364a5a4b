// Stand-in for the Unity engine: Camera (orthographic mapping between screen, viewport and world points; no rendering).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera: the view is 2 x orthographicSize world units high and aspect times that wide, centred on
    /// the camera's position, looking along its forward axis. cullingMask says which layers it shows (Engine.ScreenPointOf).
    /// </summary>
    public class Camera : Behaviour
    {
        private bool _orthographic = true;
        private float _orthographicSize = 5.0f;
        private float _nearClipPlane = 0.3f;
        private float _farClipPlane = 1000.0f;
        private float _depth;
        private int _cullingMask = -1;
        private Rect _rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
        private RenderTexture _targetTexture;
        private CameraClearFlags _clearFlags = CameraClearFlags.Skybox;

        public bool orthographic { get { return _orthographic; } set { _orthographic = value; } }
        public float orthographicSize { get { return _orthographicSize; } set { _orthographicSize = value; } }
        public float nearClipPlane { get { return _nearClipPlane; } set { _nearClipPlane = value; } }
        public float farClipPlane { get { return _farClipPlane; } set { _farClipPlane = value; } }
        public float depth { get { return _depth; } set { _depth = value; } }
        public int cullingMask { get { return _cullingMask; } set { _cullingMask = value; } }
        public RenderTexture targetTexture { get { return _targetTexture; } set { _targetTexture = value; } }
        public CameraClearFlags clearFlags { get { return _clearFlags; } set { _clearFlags = value; } }

        public int pixelWidth
        {
            get { return _targetTexture != null ? _targetTexture.width : (int)Math.Round(Screen.width * _rect.width); }
        }

        public int pixelHeight
        {
            get { return _targetTexture != null ? _targetTexture.height : (int)Math.Round(Screen.height * _rect.height); }
        }

        public Rect pixelRect
        {
            get
            {
                if (_targetTexture != null)
                {
                    return new Rect(0.0f, 0.0f, _targetTexture.width, _targetTexture.height);
                }
                return new Rect(Screen.width * _rect.x, Screen.height * _rect.y, pixelWidth, pixelHeight);
            }
        }

        public float aspect
        {
            get
            {
                int h = pixelHeight;
                return h == 0 ? 1.0f : (float)pixelWidth / h;
            }
            // The value is ignored and aspect stays the pixel ratio. Unity keeps a set aspect
            // until ResetAspect is called.
            set
            {
            }
        }

        private float HalfHeight
        {
            get
            {
                // Both branches give orthographicSize, so a camera with orthographic false still
                // maps points as an orthographic one. Unity maps a perspective camera by its field
                // of view and the point's depth.
                return _orthographic ? _orthographicSize : _orthographicSize;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float halfHeight = HalfHeight;
            float halfWidth = halfHeight * aspect;
            return new Vector3(
                halfWidth == 0.0f ? 0.5f : local.x / halfWidth * 0.5f + 0.5f,
                halfHeight == 0.0f ? 0.5f : local.y / halfHeight * 0.5f + 0.5f,
                local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float halfHeight = HalfHeight;
            float halfWidth = halfHeight * aspect;
            Vector3 local = new Vector3((position.x - 0.5f) * 2.0f * halfWidth, (position.y - 0.5f) * 2.0f * halfHeight, position.z);
            return t.position + t.rotation * local;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(
                r.width == 0.0f ? 0.0f : (position.x - r.x) / r.width,
                r.height == 0.0f ? 0.0f : (position.y - r.y) / r.height,
                position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        /// <summary>A ray from the near plane at the screen point along the camera's forward axis.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, _nearClipPlane));
            return new Ray(origin, transform.forward);
        }

        /// <summary>Nothing is drawn.</summary>
        public void Render()
        {
        }
    }
}
