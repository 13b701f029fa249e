/*
 * A Slider whose fill is drawn as a row of pooled prefab segments. There are visualCapacity
 * segments, and only the leading ones, up to a count derived from value, are shown. A value
 * change, enabling with isAutoInit, a resize or an Init call each run the same sequence. First the
 * pool is created if missing. CalcLayoutData then recomputes widths, spacing and the shown count.
 * Finally UpdateBarcodeItems releases every active segment and lays the row out again. The pool
 * callbacks keep activatedItems in step with the handed-out items, and the rebuild walks that list
 * to return them.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Pool;
using UnityEngine.UI;

namespace DORDALIX.UIFramework
{
    /// <summary>
    /// 条形码进度条，一般用于点击过程，比如加载
    /// </summary>
    public class BarcodeSlider : Slider
    {
        #region 组件暴露
        [SerializeField]
        private GameObject barcodeItemPrefab;
        #endregion

        #region 配置参数
        [SerializeField]
        private int normalizedMaxItemCapacity;//归一化状态下的最大限度
        [SerializeField]
        private float normalizedMaxSpacing;//归一化状态下的Item间隔距离
        [SerializeField]
        private bool isAutoInit = true;

        /// <summary>
        /// Value at which all normalizedMaxItemCapacity segments would be shown. Together with
        /// minValue it sets the value step per segment.
        /// </summary>
        [SerializeField]
        private float normalizedMaxValue = 1;
        public float NormalizedMaxValue { get { return normalizedMaxValue; } }
        [SerializeField]
        private int visualCapacity;
        public int VisualCapacity
        {
            get => visualCapacity;
            // Negative or unchanged values are ignored. Setting it does not relayout by itself;
            // that waits for the next value change, resize or Init.
            set
            {
                if (value < 0 || visualCapacity == value)
                    return;
                visualCapacity = value;
            }
        }
        #endregion

        #region 内部变量
        private ObjectPool<BarcodeItem> barcodeItemPool;
        private float normalizedMaxItemWidth;//归一化
        private float curItemWidth;
        private float curSpacing;
        private float stepValue;//切分的值大小
        private int itemCount;
        private List<BarcodeItem> activatedItems = new List<BarcodeItem>();
        private List<BarcodeItem> shownItems = new List<BarcodeItem>();

        public List<BarcodeItem> ShownItems => shownItems;
        /// <summary>
        /// Width of all visualCapacity segments plus the gaps between them. For example, 10 items
        /// of width 20 with spacing 2 give 10*20 + 9*2 = 218.
        /// </summary>
        public float TotalItemVisualWidth => visualCapacity * curItemWidth + (visualCapacity - 1) * curSpacing;
        /// <summary>
        /// When set, applied to each segment as it is taken from the pool. Null leaves segment
        /// colours unchanged.
        /// </summary>
        public Color? FillColor;
        #endregion

        public override float value 
        { 
            get => base.value;
            set
            {
                base.value = value;
                // Layout runs only in play mode, so in the editor only the slider value changes.
                if (!Application.isPlaying)
                    return;
                CalcLayoutData();
                UpdateBarcodeItems();
            }
        }

        #region Call Back Funcs

        protected override void OnEnable()
        {
            base.OnEnable();
            if (isAutoInit)
            {
                InitPool();
                CalcLayoutData();
                UpdateBarcodeItems();
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            barcodeItemPool?.Dispose();
            barcodeItemPool = null;
        }
        /// <summary>
        /// A resize rebuilds the layout because segment widths depend on the width of the fill
        /// rect's parent.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            InitPool();
            CalcLayoutData();
            UpdateBarcodeItems();
        }

        #endregion

        #region Init

        /// <summary>
        /// Sets the max value, capacities and normalized max from code, then builds the pool if
        /// needed and lays out at once.
        /// </summary>
        public void Init(int maxValue, int normalizedMaxItemCapacity, int normalizedMaxValue, int visualCapacity)
        {
            base.maxValue = maxValue;
            this.normalizedMaxItemCapacity = normalizedMaxItemCapacity;
            this.normalizedMaxValue = normalizedMaxValue;
            this.visualCapacity = visualCapacity;

            InitPool();
            CalcLayoutData();
            UpdateBarcodeItems();
        }

        private void InitPool()
        {
            if (barcodeItemPool != null)
                return;
            // Created only once. The create callback returns null without a prefab, and get tints
            // the item and records it in activatedItems. Release removes the item from that list,
            // and destroy removes its GameObject. Collection checks are on, with default capacity
            // 10 and max size 10000.
            barcodeItemPool = new ObjectPool<BarcodeItem>(
                () =>
                {
                    if (!barcodeItemPrefab)
                        return null;
                    return Instantiate(barcodeItemPrefab, fillRect).GetComponent<BarcodeItem>();
                },
                (item) =>
                {
                    if (!item)
                        return;
                    if (FillColor.HasValue)
                        item.SetColor(FillColor.Value);
                    activatedItems.Add(item);
                },
                (item) =>
                {
                    if (!item)
                        return;
                    activatedItems.Remove(item);
                },
                (item) =>
                {
                    if (!item)
                        return;
                    Destroy(item.gameObject);
                }, true, 10, 10000);

            // Active segments already under the fill are deactivated and put straight into the
            // pool, so later Gets reuse them instead of instantiating duplicates.
            if (fillRect)
            {
                foreach (BarcodeItem item in fillRect.GetComponentsInChildren<BarcodeItem>(true))
                {
                    if (item.isActiveAndEnabled)
                    {
                        item.gameObject.SetActive(false);
                        barcodeItemPool.Release(item);
                    }
                }
            }
        }

        #endregion

        #region 更新数据

        private void CalcLayoutData()
        {
            if (!fillRect) 
                return;
            // All widths are measured on the fill rect's parent, not on the fill rect itself.
            RectTransform parentRt = fillRect.parent.GetComponent<RectTransform>();

            //计算归一化时最大的Item宽度
            normalizedMaxItemWidth = (parentRt.rect.width - normalizedMaxSpacing * (normalizedMaxItemCapacity - 1)) / normalizedMaxItemCapacity;
            // Example: parent width 218, spacing 2 and capacity 10 give (218 - 2*9) / 10 = 20. The
            // clamp stops the width going negative when the gaps alone exceed the parent width.
            normalizedMaxItemWidth = Mathf.Clamp(normalizedMaxItemWidth, 0, parentRt.rect.width);

            //计算stepValue
            stepValue = (normalizedMaxValue - minValue) / normalizedMaxItemCapacity;

            //计算Item数量
            itemCount = Mathf.CeilToInt((value - minValue) / stepValue);

            // With minValue 0 and normalizedMaxValue 1 over 10 segments the step is 0.1, so value
            // 0.35 shows ceil(3.5) = 4 segments. Up to normalizedMaxItemCapacity segments keep the
            // normalized size. More segments shrink the spacing in proportion and share the
            // remaining width.
            if (visualCapacity <= normalizedMaxItemCapacity)
            {
                curSpacing = normalizedMaxSpacing;
                curItemWidth = normalizedMaxItemWidth;
            }
            else
            {
                // Example: capacity 10, spacing 2 and 20 segments on width 218 give spacing
                // 2*10/20 = 1 and width (218 - 19) / 20 = 9.95.
                curSpacing = normalizedMaxSpacing * normalizedMaxItemCapacity / visualCapacity;
                curItemWidth = (parentRt.rect.width - curSpacing * (visualCapacity - 1)) / visualCapacity;
            }
        }

        private void UpdateBarcodeItems()
        {
            // Without a prefab the pool would only yield null, so nothing is released or placed.
            if (!barcodeItemPrefab)
                return;

            //先回收活动中的Go
            for (int i = activatedItems.Count - 1; i >= 0; i--)
            {
                // Walks backwards because each Release removes the item from activatedItems
                // through the pool callback.
                activatedItems[i].gameObject.SetActive(false);
                barcodeItemPool.Release(activatedItems[i]);
            }
            shownItems.Clear();
            for (int i = 0; i < visualCapacity; i++)
            {
                // Get puts the item back into activatedItems. A null item is skipped, which leaves
                // that slot empty.
                BarcodeItem item = barcodeItemPool.Get();
                if (!item)
                    continue;

                item.transform.SetAsLastSibling();
                item.name = string.Format("Item_{0}", i);
                item.transform.localScale = Vector3.one;
                item.RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, curItemWidth);
                item.RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fillRect.rect.height);
                // Pivot and anchors sit at the top-left corner, so anchoredPosition x is the left
                // edge of slot i. For example, slot 3 with width 20 and spacing 2 starts at 66.
                item.RectTransform.pivot = Vector2.up;
                item.RectTransform.anchorMin = Vector2.up;
                item.RectTransform.anchorMax = Vector2.up;
                item.RectTransform.anchoredPosition = new Vector2(i * (curItemWidth + curSpacing), 0);
                // Segments at or past itemCount keep their position but are hidden, so the row
                // layout stays the same.
                if (i < itemCount)
                {
                    item.Show();
                    shownItems.Add(item);
                }
                else
                    item.Hide();
            }
        }
        #endregion
    }
}
