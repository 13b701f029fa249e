  /*
   * Gives a sub UI lazy access to the UIPanel above it in the hierarchy, and lets it reach sibling
   * sub UIs by asking that panel.
   */
  using UnityEngine;

  namespace DORDALIX.UIFramework
  {
      public abstract class SubUI : UIModule
      {
          protected UIPanel parentPanel;
          public UIPanel ParentPanel
          {
              get
              {
                  // A null result is not kept, so every access with no panel found searches the
                  // parents again.
                  if (parentPanel == null)
                  {
                      parentPanel = GetComponentInParent<UIPanel>();
                  }
                  return parentPanel;
              }
          }

          /// <summary>
          /// 获取父类的子UI
          /// </summary>
          protected bool GetSubUI<T>(out T subUI) where T : SubUI
          {
              if (ParentPanel == null)
              {
                  subUI = null;
                  return false;
              }

              return ParentPanel.GetSubUI<T>(out subUI);
          }
      }
  }
