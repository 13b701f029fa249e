/*
 * Scales an orthographic camera that renders into a RenderTexture so its view follows the
 * UIManager canvas scaling, and converts points between the screen and that camera. Awake reads
 * the camera on this object and the canvas and scaler from UIManager.Instance. It resizes the
 * camera and sets isInitial only when the scaler uses ScaleWithScreenSize with Expand matching and
 * the camera is orthographic. ScreenPointToRay and WorldToScreenPoint rely on that flag and
 * recompute the same screen factor on each call. They return an empty Ray or Vector3.zero unless
 * the canvas is ScreenSpaceOverlay.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORDALIX.UIFramework
{
    /// <summary>
    /// 用于根据Canvas大小，调整RenderTexture相机的大小
    /// </summary>
    public class AdaptUIRTCameraSize : MonoBehaviour
    {
        /// <summary>
        /// Base orthographic size that Awake multiplies by the computed factor. It is serialized
        /// through the auto-property's backing field, so it can be set in the Inspector.
        /// </summary>
        [field:SerializeField]
        public float OriginalCameraViewSize { get; private set; } = 5;
        /// <summary>
        /// Set only after Awake has resized the camera. Until then the conversion methods return
        /// defaults and never touch the canvas fields, which may still be null.
        /// </summary>
        bool isInitial = false;
        Camera camera;
        Canvas canvas;
        CanvasScaler canvasScaler;
        private void Awake()
        {
            camera = GetComponent<Camera>();
            canvas = UIManager.Instance.Canvas;
            canvasScaler = UIManager.Instance.CanvasScaler;
            // If any of these is missing, nothing is adjusted and isInitial stays false.
            if (camera == null || canvas == null || canvasScaler == null)
            {
                return;
            }
            if (canvas.renderMode == RenderMode.WorldSpace)
            {
                if (canvasScaler.uiScaleMode == CanvasScaler.ScaleMode.ScaleWithScreenSize &&
                    canvasScaler.screenMatchMode == CanvasScaler.ScreenMatchMode.Expand &&
                    camera.orthographic)
                {
                    // In world space the canvas rect height is in canvas units. For example, a
                    // reference height of 1080 over a rect height of 540 gives scalePercent 2, so
                    // a base size of 5 becomes 10.
                    float canvasRectHeight = canvas.GetComponent<RectTransform>().rect.height;

                    //获取缩放比例
                    float scalePercent = canvasScaler.referenceResolution.y / canvasRectHeight;

                    //RenderTexture相机要与object一致
                    float viewSize = OriginalCameraViewSize * scalePercent;
                    camera.orthographicSize = viewSize;

                    isInitial = true;
                }
            }
            else if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                if (canvasScaler.uiScaleMode == CanvasScaler.ScaleMode.ScaleWithScreenSize &&
                    canvasScaler.screenMatchMode == CanvasScaler.ScreenMatchMode.Expand &&
                    camera.orthographic)
                {
                    float scalePercent;
                    // Landscape compares screen height with the reference height, and portrait
                    // compares width with the reference width. For example, a 2560x1440 screen
                    // against a reference height of 1080 gives about 1.333, so size 5 becomes
                    // about 6.67.
                    if (Screen.width >= Screen.height)//横屏
                    {
                        scalePercent = Screen.height / canvasScaler.referenceResolution.y;
                    }
                    else//竖屏  
                    {
                        scalePercent = Screen.width / canvasScaler.referenceResolution.x;
                    }

                    //RenderTexture相机要与object一致
                    float viewSize = OriginalCameraViewSize * scalePercent;
                    camera.orthographicSize = viewSize;
                    // The far clip plane grows by the same factor as the view size.
                    camera.farClipPlane *= scalePercent;

                    isInitial = true;
                }
            }
        }

        public Ray ScreenPointToRay(Vector2 screenPos)
        {
            if (!isInitial)
                return new Ray();
            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                if (canvasScaler.uiScaleMode == CanvasScaler.ScaleMode.ScaleWithScreenSize &&
                    canvasScaler.screenMatchMode == CanvasScaler.ScreenMatchMode.Expand &&
                    camera.orthographic)
                {
                    float scalePercent;
                    if (Screen.width >= Screen.height)//横屏
                    {
                        scalePercent = Screen.height / canvasScaler.referenceResolution.y;
                    }
                    else//竖屏  
                    {
                        scalePercent = Screen.width / canvasScaler.referenceResolution.x;
                    }
                    // Divides the screen position by the same factor before casting, mapping it
                    // into the camera's unscaled coordinates. With factor 2, screen point (800,
                    // 600) is cast from (400, 300).
                    return camera.ScreenPointToRay(screenPos / scalePercent);
                }
            }
            return new Ray();
        }

        public Vector3 WorldToScreenPoint(Vector3 worldPos)
        {
            if (!isInitial)
                return Vector3.zero;
            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                if (canvasScaler.uiScaleMode == CanvasScaler.ScaleMode.ScaleWithScreenSize &&
                    canvasScaler.screenMatchMode == CanvasScaler.ScreenMatchMode.Expand &&
                    camera.orthographic)
                {
                    float scalePercent;
                    if (Screen.width >= Screen.height)//横屏
                    {
                        scalePercent = Screen.height / canvasScaler.referenceResolution.y;
                    }
                    else//竖屏  
                    {
                        scalePercent = Screen.width / canvasScaler.referenceResolution.x;
                    }
                    // Inverse of ScreenPointToRay: the camera's screen point is multiplied back by
                    // the factor, and the z depth component is scaled along with x and y.
                    return camera.WorldToScreenPoint(worldPos) * scalePercent;
                }
            }
            return Vector3.zero;
        }
    }
}
