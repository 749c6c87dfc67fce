// Stand-in for UnityEngine.Camera, Canvas and CanvasGroup: an orthographic camera model over Screen.width/height, canvases as state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_All = new List<Camera>();

        /// <summary>
        /// Orthographic by default in this stub, while a new Unity camera defaults to perspective.
        /// </summary>
        [SerializeField] private bool m_Orthographic = true;
        [SerializeField] private float m_OrthographicSize = 5f;

        private float _aspect = -1f;

        public Camera()
        {
            s_All.Add(this);
        }

        /// <summary>The first enabled camera tagged MainCamera; failing that (stand-in's choice) the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                s_All.RemoveAll(c => c == null);
                Camera any = null;
                foreach (Camera c in s_All)
                {
                    if (!c.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                    if (any == null)
                    {
                        any = c;
                    }
                }
                return any;
            }
        }

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        /// <summary>
        /// The whole screen in this stub, while Unity gives the pixel size of the camera's viewport
        /// rect.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public float aspect
        {
            get => _aspect > 0f ? _aspect : (Screen.height > 0 ? (float)Screen.width / Screen.height : 1f);
            set => _aspect = value;
        }

        public void ResetAspect()
        {
            _aspect = -1f;
        }

        // World units per screen pixel (orthographic: the view is 2 * orthographicSize high).
        private float UnitsPerPixel => 2f * m_OrthographicSize / Mathf.Max(1, Screen.height);

        /// <summary>
        /// Always maps through the orthographic model, whatever orthographic holds, while Unity
        /// projects through a perspective frustum when orthographic is false; WorldToScreenPoint
        /// and WorldToViewportPoint below do the same.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float k = UnitsPerPixel;
            Vector3 local = new Vector3((position.x - Screen.width * 0.5f) * k, (position.y - Screen.height * 0.5f) * k, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float k = UnitsPerPixel;
            return new Vector3(local.x / k + Screen.width * 0.5f, local.y / k + Screen.height * 0.5f, local.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 screen = WorldToScreenPoint(position);
            return new Vector3(screen.x / Mathf.Max(1, Screen.width), screen.y / Mathf.Max(1, Screen.height), screen.z);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private string m_SortingLayerName = "Default";
        [SerializeField] private float m_ReferencePixelsPerUnit = 100f;

        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
        public float referencePixelsPerUnit { get => m_ReferencePixelsPerUnit; set => m_ReferencePixelsPerUnit = value; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }
    }
}
