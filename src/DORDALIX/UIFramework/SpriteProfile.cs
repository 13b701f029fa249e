/*
 * Swaps the target Image's sprite for each interaction state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORDALIX.UIFramework
{
    /// <summary>
    /// 图片切换，用于UGUI Image
    /// </summary>
    public class SpriteProfile : GraphicProfile
    {
        public Sprite Normal;
        public Sprite Hover;
        public Sprite Pressed;
        public Sprite NoInterable;

        public override void OnNormal()
        {
            SetSprite(Normal);
        }
        public override void OnHover()
        {
            SetSprite(Hover);
        }
        public override void OnPressed()
        {
            SetSprite(Pressed);
        }
        public override void OnSetNoInterable()
        {
            SetSprite(NoInterable);
        }

        /// <summary>
        /// TargetGraphic must be an Image or the cast throws. A null sprite makes the graphic fully
        /// transparent, and any sprite resets its colour to white, dropping earlier tints.
        /// </summary>
        private void SetSprite(Sprite sprite)
        {
            if (TargetGraphic)
            {
                ((Image)TargetGraphic).sprite = sprite;
                TargetGraphic.color = sprite == null ? Color.clear : Color.white;
            }
        }
    }
}
