/*
 * An Image that accepts raycasts only where the pointer, projected onto its rectangle, lands
 * inside one of its 2D colliders. The collider list combines the colliders on this object with the
 * serialized extra ones.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DORDALIX.UIFramework
{
    public class RaycastColliderImage : Image
    {
        [SerializeField]
        private List<Collider2D> pluginCollider2Ds;
        private List<Collider2D> collider2Ds;
        private List<Collider2D> Collider2Ds
        {
            get
            {
                if (collider2Ds != null)
                    return collider2Ds;
                // Built on first access and then cached, so colliders added or removed later are
                // not seen.
                collider2Ds = GetComponents<Collider2D>().ToList();
                collider2Ds.AddRange(pluginCollider2Ds);
                return collider2Ds;
            }
        }

        public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            // Projects the screen point onto the rect's plane so the colliders are tested in world
            // space.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(
                rectTransform, screenPoint, eventCamera, out Vector3 worldPos);

            // With no colliders Any returns false, so the image blocks no raycasts.
            return Collider2Ds.Any(c => 
                c.OverlapPoint(worldPos)
            );
        }
    }
}
