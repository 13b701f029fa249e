/*
 * A top-level UI module with its own Canvas and GraphicRaycaster. Awake sets the panel's sort
 * order from UIConfig by its type and copies canvas and raycaster settings from the UIManager
 * root. It then indexes child SubUI components by type. Open and Close are sealed: they show or
 * release the shared global mask when needGlobalMask is set, then run the UIModule flow. Close
 * also destroys the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DORDALIX.UIFramework
{
    [RequireComponent(typeof(Canvas), typeof(GraphicRaycaster))]
    public abstract class UIPanel : UIModule
    {
        [SerializeField]
        bool needGlobalMask;

        /// <summary>
        /// Keyed by each SubUI's concrete type, so only one entry is kept per type.
        /// </summary>
        public Dictionary<Type, SubUI> SubUIDict => subUIDict;

        protected Canvas canvas;
        protected GraphicRaycaster graphicRaycaster;
        protected Dictionary<Type, SubUI> subUIDict = new Dictionary<Type, SubUI>();

        public bool NeedGlobalMask => needGlobalMask;

        #region CallBackFuncs

        /// <summary>
        /// 初始化需要时的必要参数
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            canvas = GetComponent<Canvas>();
            graphicRaycaster = GetComponent<GraphicRaycaster>();
            //配置Canvas参数
            canvas.overrideSorting = true;
            // overrideSorting, set just above, lets this nested canvas use its own sortingOrder,
            // taken from UIConfig for the panel's concrete type.
            canvas.sortingOrder = UIConfig.GetPanelSortIndex(GetType());
            // Shader channels and gamma handling match the root canvas, so graphics render the
            // same way as they would under it.
            canvas.additionalShaderChannels = UIManager.Instance.Canvas.additionalShaderChannels;
            canvas.vertexColorAlwaysGammaSpace = UIManager.Instance.Canvas.vertexColorAlwaysGammaSpace;
            //配置GraphicRaycaster参数
            graphicRaycaster.ignoreReversedGraphics = UIManager.Instance.GraphicRaycaster.ignoreReversedGraphics;
            graphicRaycaster.blockingObjects = UIManager.Instance.GraphicRaycaster.blockingObjects;
            graphicRaycaster.blockingMask = UIManager.Instance.GraphicRaycaster.blockingMask;

            //记录挂载在子节点上的SubUI
            SubUI[] subUIList = GetComponentsInChildren<SubUI>(true);
            for (int i = 0; i < subUIList.Length; i++)
            {
                // Skips a SubUI on the panel's own transform and keeps only those on descendants,
                // inactive ones included.
                if (subUIList[i].transform.GetInstanceID() != transform.GetInstanceID())
                {
                    // TryAdd keeps the first component found for a type and ignores later ones of
                    // the same type.
                    subUIDict.TryAdd(subUIList[i].GetType(), subUIList[i]);
                }
            }
        }

        public sealed override void Open(params object[] args)
        {
            if (needGlobalMask)
            {
                // The global mask is shown before the base Open runs.
                UIManager.Instance.ShowGlobalMask();
            }
            base.Open(args);
        }
        public sealed override void Close()
        {
            if (needGlobalMask)
            {
                UIManager.Instance.TryHideGlobalMask();
            }
            // After the close callbacks and event, the GameObject is destroyed at the end of the
            // frame, so a closed panel has to be created again to reopen.
            base.Close();

            //删除GameObject
            Destroy(gameObject);
        }

        /// <summary>
        /// 获取自身或子节点类型为 T的SubUI组件，非节点下的类型不一定能找到
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="subUI"></param>
        /// <returns></returns>
        public bool GetSubUI<T>(out T subUI) where T : SubUI
        {
            // Lookup uses the exact type T, so a SubUI registered under a derived type is not
            // found when asked for by its base type.
            if (subUIDict.TryGetValue(typeof(T), out SubUI result))
            {
                subUI = result as T;
                return true;
            }
            else
            {
                subUI = null;
                return false;
            }
        }

        #endregion
    }
}
