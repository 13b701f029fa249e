/*
 * Stores a serialized list of RectTransform snapshots and applies a chosen one to a given
 * RectTransform by index, so a layout can be switched between recorded states.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DORDALIX.UIFramework
{
    /// <summary>
    /// RectTransform记录的数据，记录后RectTransform根据记录的数据缩放大小
    /// </summary>
    public class RectTransformRecorder_List : MonoBehaviour
    {
        /// <summary>
        /// Snapshot of the values AsignDataToRectTransform writes back. Anchors are not stored, so
        /// anchoredPosition and sizeDelta apply relative to the target's current anchors.
        /// </summary>
        [Serializable]
        public class RectTransformRecordData
        {
            public Vector2 Pivot;
            public Vector2 AnchorPosition;
            public Vector3 LocalScale;
            public Quaternion LocalRotation;
            public Vector2 SizeDelta;
        }

        [SerializeField]
        private List<RectTransformRecordData> recordDatas;

        public RectTransformRecordData GetRecordData(int index)
        {
            // A missing list or an out-of-range index returns null instead of throwing.
            if (recordDatas == null || index < 0 || index >= recordDatas.Count)
                return null;
            return recordDatas[index];
        }

        public void AsignDataToRectTransform(int index, RectTransform rectTransform)
        {
            // An invalid index leaves the target untouched.
            if (recordDatas == null || index < 0 || index >= recordDatas.Count)
                return;
            RectTransformRecordData recordData = recordDatas[index];
            // Pivot is set first, so the recorded anchoredPosition and size are applied against
            // the recorded pivot.
            rectTransform.pivot = recordData.Pivot;
            rectTransform.anchoredPosition = recordData.AnchorPosition;
            rectTransform.localScale = recordData.LocalScale;
            rectTransform.localRotation = recordData.LocalRotation;
            rectTransform.sizeDelta = recordData.SizeDelta;
        }
    }
}
