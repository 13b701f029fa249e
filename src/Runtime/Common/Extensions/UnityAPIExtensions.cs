/*
 * Each method reads a whole struct (colour, local Euler angles or local scale), changes one field
 * and writes it back, because C# cannot assign a field of a struct returned by a property.
 */
using UnityEngine;

namespace Runtime.Common.Extensions
{
    public static class UnityAPIExtensions
    {
        public static void SetAlpha(this SpriteRenderer spriteRenderer, float alpha)
        {
            var color = spriteRenderer.color;
            color.a = alpha;
            spriteRenderer.color = color;
        }

        /// <summary>
        /// Sets the local rotation's z angle, so tweens that follow rotate locally from it.
        /// </summary>
        public static void SetEulerAngleZ(this Transform transform, float z)
        {
            var angles = transform.localEulerAngles;
            angles.z = z;
            transform.localEulerAngles = angles;
        }

        public static void SetLocalScaleX(this Transform transform, float x)
        {
            var scale = transform.localScale;
            scale.x = x;
            transform.localScale = scale;
        }
    }
}
