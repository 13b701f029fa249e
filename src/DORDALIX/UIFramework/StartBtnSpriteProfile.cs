/*
 * Button visual profile that swaps TargetImage's sprite for the normal, hover and pressed states.
 * For normal and hover it also sets the integer "_Boolean" to 0 or 1 on the material of the Image
 * on this same GameObject. Pressed changes only the sprite, and nothing happens while TargetImage
 * is unassigned.
 */
using UnityEngine.UI;
using UnityEngine;

namespace DORDALIX.UIFramework
{
    public class StartBtnSpriteProfile : GraphicProfile
    {
        public Image TargetImage;

        public Sprite Normal;
        public Sprite Hover;
        public Sprite Pressed;

        public override void OnNormal()
        {
            if (TargetImage)
            {
                TargetImage.sprite = Normal;
                GetComponent<Image>().material.SetInt("_Boolean", 0);
            }
        }

        public override void OnHover()
        {
            if (TargetImage)
            {
                TargetImage.sprite = Hover;
                GetComponent<Image>().material.SetInt("_Boolean", 1);
            }
        }

        public override void OnPressed()
        {
            if (TargetImage)
            {
                TargetImage.sprite = Pressed;
            }
        }
    }
}
