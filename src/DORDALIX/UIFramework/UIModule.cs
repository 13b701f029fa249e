/*
 * Base for UI pieces that are shown and hidden through a CanvasGroup. Open activates the
 * GameObject if needed, runs OnOpen and raises OnUIOpened. Close runs OnClose and raises
 * OnUIClosed without deactivating anything. Subclasses override OnOpen and OnClose for their own
 * visuals, and can raise the events through the protected triggers. The CanvasGroup and
 * RectTransform are looked up on first access and cached.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DORDALIX.UIFramework
{
    [RequireComponent(typeof(CanvasGroup), typeof(RectTransform))]
    public abstract class UIModule : UIBehaviour
    {
        /// <summary>
        /// Raised after OnOpen or OnClose has run, with the module as the argument.
        /// </summary>
        public event Action<UIModule> OnUIOpened;
        public event Action<UIModule> OnUIClosed;

        protected CanvasGroup canvasGroup;
        /// <summary>
        /// Unity引用的CanvasGroup组件
        /// </summary>
        public CanvasGroup CanvasGroup
        {
            get
            {
                if (canvasGroup == null)
                {
                    canvasGroup = GetComponent<CanvasGroup>();
                }
                return canvasGroup;
            }
        }
        protected RectTransform rectTransform;
        public RectTransform RectTransform
        {
            get
            {
                if (rectTransform == null)
                {
                    rectTransform = GetComponent<RectTransform>();
                }
                return rectTransform;
            }
        }

        #region CallBack Funcs

        /// <summary>
        /// The arguments are passed unchanged to OnOpen.
        /// </summary>
        public virtual void Open(params object[] args)
        {
            //当gameObject未激活时激活
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            OnOpen(args);
            OnUIOpened?.Invoke(this);
        }
        public virtual void Close()
        {
            //不对gameObject进行隐藏，所有都由CanvasGroup控制
            OnClose();
            OnUIClosed?.Invoke(this);
        }

        /// <summary>
        /// 对CanvasGroup组件进行激活
        /// </summary>
        public virtual void OnOpen(params object[] args)
        {
            CanvasGroup.alpha = 1;
            CanvasGroup.blocksRaycasts = true;
        }
        /// <summary>
        /// 取消CanvasGroup组件激活
        /// </summary>
        public virtual void OnClose()
        {
            // Alpha 0 hides the module and turning blocksRaycasts off lets clicks pass through.
            // interactable is left as it is.
            CanvasGroup.alpha = 0;
            CanvasGroup.blocksRaycasts = false;
        }

        /// <summary>
        /// 获取UI目前状态
        /// </summary>
        /// <returns></returns>
        public virtual UIState GetCurrentUIState()
        {
            // Opened requires the GameObject to be active itself and alpha to be about 1, so any
            // alpha in between counts as Closed. An inactive parent does not make it Closed.
            if (gameObject.activeSelf && Mathf.Approximately(CanvasGroup.alpha, 1))
                return UIState.Opened;
            else
                return UIState.Closed;
        }

        #endregion



        /// <summary>
        /// 主动触发OnUIOpened事件
        /// </summary>
        protected void TriggerOnUIOpened()
        {
            // Lets subclasses notify listeners without going through Open.
            OnUIOpened?.Invoke(this);
        }

        /// <summary>
        /// 主动触发OnUIClosed事件
        /// </summary>
        protected void TriggerOnUIClosed()
        {
            OnUIClosed?.Invoke(this);
        }
    }
}
