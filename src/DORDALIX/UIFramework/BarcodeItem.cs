using UnityEngine;
using UnityEngine.UI;

namespace DORDALIX.UIFramework
{
    /// <summary>
    /// One item of a BarcodeSlider. Hiding hides only its graphic, so a hidden item keeps its slot.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class BarcodeItem : MonoBehaviour
    {
        public Graphic Graphic;

        public RectTransform RectTransform => transform as RectTransform;

        public void SetColor(Color color)
        {
            Graphic.color = color;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            Graphic.enabled = true;
        }

        public void Hide()
        {
            gameObject.SetActive(true);
            Graphic.enabled = false;
        }
    }
}
