/*
 * Tints the target graphic for each interaction state by multiplying the state colour with the
 * graphic's colour as first read. The state colours therefore act as multipliers of the original
 * colour rather than replacing it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORDALIX.UIFramework
{
    /// <summary>
    /// 颜色切换，穿透式，与原颜色做叠加
    /// </summary>
    public class ColorProfile : GraphicProfile
    {
        public Color Normal;
        public Color Hover;
        public Color Pressed;
        public Color NoInterable;

        /// <summary>
        /// Read on first use and never refreshed. Colour changes made to the graphic afterwards are
        /// overwritten by the next state change.
        /// </summary>
        private Color? originalColor;
        /// <summary>
        /// 读取图片原始颜色
        /// </summary>
        private Color OriginalColor
        {
            get 
            {
                if (!originalColor.HasValue)
                {
                    // With no target graphic the base is white, so state colours pass through
                    // unchanged.
                    Color color = TargetGraphic == null ? Color.white : TargetGraphic.color;
                    originalColor = color;
                    return color;
                }
                return originalColor.Value;
            }
        }

        public override void OnNormal()
        {
            SetColor(Normal);
        }
        public override void OnHover()
        {
            SetColor(Hover);
        }
        public override void OnPressed()
        {
            SetColor(Pressed);
        }
        public override void OnSetNoInterable()
        {
            SetColor(NoInterable);
        }

        private void SetColor(Color color)
        {
            if (TargetGraphic)
            {
                TargetGraphic.color = ClampMultiplyColor(OriginalColor, color);
            }
        }

        /// <summary>
        /// Component-wise product clamped to 0..1. For example, an original of (1, 0.5, 0.5, 1)
        /// times (0.8, 0.8, 0.8, 1) gives (0.8, 0.4, 0.4, 1).
        /// </summary>
        private Color ClampMultiplyColor(Color c1, Color c2)
        {
            return new Color()
            {
                r = Mathf.Clamp01(c1.r * c2.r),
                g = Mathf.Clamp01(c1.g * c2.g),
                b = Mathf.Clamp01(c1.b * c2.b),
                a = Mathf.Clamp01(c1.a * c2.a)
            };
        }
    }
}
