/*
 * Holds references to the scene's root UI objects and makes sure an EventSystem exists on Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DORDALIX.UIFramework
{
    public class UIRoot : MonoBehaviour
    {
        public float OriginalCameraViewSize;
        public Canvas Canvas;
        public Canvas GloBalMaskCanvas;
        public CanvasScaler CanvasScaler;
        public GraphicRaycaster GraphicRaycaster;
        public EventSystem EventSystem;
        public Camera UICamera;

        private void Awake()
        {
            // An EventSystem already assigned in the field is kept.
            if (EventSystem != null)
                return;
            EventSystem eventSystem = FindObjectOfType<EventSystem>();
            // An active, enabled EventSystem elsewhere is used as is but not stored, so the field
            // can stay null.
            if (eventSystem != null && eventSystem.gameObject.activeSelf && eventSystem.enabled)
                return;

            // Otherwise a new EventSystem with a StandaloneInputModule is created under this
            // object.
            GameObject eventSystemGO = new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
            eventSystemGO.transform.SetParent(transform, false);
            EventSystem = eventSystemGO.GetComponent<EventSystem>();
        }
    }
}
