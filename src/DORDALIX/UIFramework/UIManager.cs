  /*
   * A singleton that survives scene loads: it builds the UI root, loads panels from Resources by
   * type name, and keeps one registered instance per panel type. It passes open and close notices
   * from panels and their sub UIs on through its own events. Every canvas accessor reads the root
   * created in Initial, so Awake must have run first. It also raycasts UI at screen points, sends
   * events to the hit object, takes screenshots and converts RectTransform bounds.
   */
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;
  using UnityEngine;
  using UnityEngine.EventSystems;
  using UnityEngine.UI;

  namespace DORDALIX.UIFramework
  {
      public class UIManager : MonoBehaviour
      {
          public static UIManager Instance { get; private set; }

          private const string UIRootPath = "UIRoot";
          private const string UIPanelFolderPath = "UIPanel";

          /// <summary>
          /// Only the first instance becomes Instance and builds the root; any later UIManager
          /// destroys its whole GameObject, including the other components on it.
          /// </summary>
          private void Awake()
          {
              if (Instance == null)
              {
                  Instance = this;
                  DontDestroyOnLoad(gameObject);
                  Initial();
              }
              else
              {
                  Destroy(gameObject);
              }
          }

          private UIRoot uiRoot;
          public Canvas Canvas => uiRoot.Canvas;
          public Canvas GlobalMaskCanvas => uiRoot.GloBalMaskCanvas;

          public GraphicRaycaster GraphicRaycaster => uiRoot.GraphicRaycaster;

          public CanvasScaler CanvasScaler => uiRoot.CanvasScaler;

          public float OriginalCameraViewSize => uiRoot.OriginalCameraViewSize;

          /// <summary>
          /// Holds one panel per requested type: OpenPanel adds entries, and OnUIClosed removes
          /// them.
          /// </summary>
          private Dictionary<Type, UIPanel> panelDict = new Dictionary<Type, UIPanel>();

          public event Action<UIPanel> OnPanelOpened;
          public event Action<UIPanel> OnPanelClosed;
          public event Action<SubUI> OnSubUIOpened;
          public event Action<SubUI> OnSubUIClosed;

          /// <summary>
          /// This is the registry's own pending layout rebuild list, taken by reflection in
          /// Initial, so each scan sees its current contents.
          /// </summary>
          private IList<ICanvasElement> layoutRebuildQueue;

          public bool IsLayoutInRebuildQueue(RectTransform layoutRect)
          {
              for (int i = 0; i < layoutRebuildQueue.Count; i++)
              {
                  // Only elements whose own transform is this rect match, so a queued child layout
                  // does not count.
                  if (layoutRebuildQueue[i].transform == layoutRect)
                  {
                      return true;
                  }
              }

              return false;
          }

          public void Initial()
          {
              GameObject prefab = Resources.Load<GameObject>(UIRootPath);
              GameObject uiRootGameObject = Instantiate(prefab);
              DontDestroyOnLoad(uiRootGameObject);
              uiRoot = uiRootGameObject.GetComponent<UIRoot>();

              FieldInfo fieldInfo = typeof(CanvasUpdateRegistry).GetField("m_LayoutRebuildQueue",
                  BindingFlags.Instance | BindingFlags.NonPublic);
              layoutRebuildQueue = (IList<ICanvasElement>)fieldInfo.GetValue(CanvasUpdateRegistry.instance);
          }

          public T OpenPanel<T>(params object[] args) where T : UIPanel
          {
              if (GetPanel<T>(out var panel))
              {
                  panel.Open(args);
                  return panel;
              }

              // The prefab is found by the type's full name, so a panel type Game.UI.ShopPanel
              // loads "UIPanel/Game.UI.ShopPanel". A missing prefab returns null and registers
              // nothing.
              var resPath = $"{UIPanelFolderPath}/{typeof(T).FullName}";
              GameObject panelObj = Resources.Load<GameObject>(resPath);

              if (panelObj == null)
              {
                  return null;
              }

              panel = Instantiate(panelObj, Canvas.transform).GetComponent<T>();
              panel.OnUIOpened += OnUIOpened;
              panel.OnUIClosed += OnUIClosed;

              // The manager hooks only the sub UIs already in SubUIDict at this point, so their
              // open and close reach OnSubUIOpened and OnSubUIClosed.
              foreach (SubUI subUI in panel.SubUIDict.Values)
              {
                  subUI.OnUIOpened += OnUIOpened;
                  subUI.OnUIClosed += OnUIClosed;
              }

              // GetPanel found no live panel, so an entry still under this type belongs to a
              // destroyed one. It is dropped, and the new panel is registered and opened.
              panelDict.Remove(typeof(T));
              if (panelDict.TryAdd(typeof(T), panel))
              {
                  panel.Open(args);
              }

              return panel;
          }

          public void ClosePanel<T>() where T : UIPanel
          {
              if (GetPanel<T>(out var panel))
              {
                  panel.Close();
              }
          }

          public bool GetPanel<T>(out T panel) where T : UIPanel
          {
              // Unity's implicit bool conversion makes this false both for a missing entry and for
              // a destroyed panel, and a destroyed panel's stale entry stays in the dictionary.
              panelDict.TryGetValue(typeof(T), out var panelBase);
              panel = panelBase as T;
              return panelBase;
          }

          /// <summary>
          /// 获取目标分辨率
          /// 比例不同时，可能会导致画布四周不能覆盖整个屏幕
          /// </summary>
          public Vector2Int GetAdaptiveResolutionOfCurrentCanvasScaleRation()
          {
              // With a 1920x1080 reference the design ratio is about 1.778. A 2400x1080 screen
              // (ratio 2.222) keeps its width and gets 2400x1350, while a 1440x1080 screen (1.333)
              // keeps its height and gets 1920x1080. The result always has the design ratio and is
              // never smaller than the screen on either axis.
              float design = uiRoot.CanvasScaler.referenceResolution.x / uiRoot.CanvasScaler.referenceResolution.y;
              float current = (float)Screen.width / Screen.height;
              if (current > design)
              {
                  return new Vector2Int(Screen.width, Mathf.RoundToInt(Screen.width / design));
              }
              else if (current < design)
              {
                  return new Vector2Int(Mathf.RoundToInt(Screen.height * design), Screen.height);
              }
              else
              {
                  return new Vector2Int(Screen.width, Screen.height);
              }
          }

          /// <summary>
          /// 获取屏幕位置上的最上层的UI对象
          /// </summary>
          public GameObject GetUIObjAtScreenPosition(Vector2 screenPosition, int depth = 0)
          {
              var eventData = new PointerEventData(EventSystem.current)
              {
                  position = screenPosition
              };
              // RaycastAll sorts hits front to back, so depth 0 is the topmost object and higher
              // depths reach objects underneath.
              var results = new List<RaycastResult>();

              if (EventSystem.current == null)
                  return null;

              EventSystem.current.RaycastAll(eventData, results);

              // Hits are filtered to the "UI" layer before depth is applied, and a negative or
              // too-large depth yields null.
              var uiLayer = LayerMask.NameToLayer("UI");
              var uiResults = results.Where(result => result.gameObject.layer == uiLayer).ToList();

              if (depth >= 0 && depth < uiResults.Count)
              {
                  return uiResults[depth].gameObject;
              }

              return null;
          }

              public void TriggerUIEventAtCurrentInputPosition<T>(ExecuteEvents.EventFunction<T> functor) where T : IEventSystemHandler
          {
              var eventSystem = EventSystem.current;
              // The position comes from the input module's BaseInput, and the event goes to the
              // topmost UI object.
              var pos = eventSystem.currentInputModule.input.mousePosition;
              TriggerUIEventAtScreenPosition(functor, pos);
          }

          public void TriggerUIEventAtScreenPosition<T>(ExecuteEvents.EventFunction<T> functor, Vector2 screenPosition, int depth = 0) where T : IEventSystemHandler
          {
              var eventSystem = EventSystem.current;
              var uiObj = GetUIObjAtScreenPosition(screenPosition, depth);
              if (!uiObj)
              {
                  return;
              }

              var pointerData = new PointerEventData(eventSystem)
              {
                  position = screenPosition
              };

              // Execute runs handlers only on the hit GameObject itself, with event data that
              // carries only the position set here.
              ExecuteEvents.Execute(uiObj, pointerData, functor);
          }

          public bool IsPointerOverUI(Vector2 screenPosition)
          {
              return GetUIObjAtScreenPosition(screenPosition) != null;
          }

          public void GetScreenShotAsTexture(Rect screenRect, Action<Texture2D> onCompleted)
          {
              IEnumerator Shot()
              {
                  // Waiting for the end of the frame lets ReadPixels copy the fully rendered
                  // frame, so the callback fires after this method has returned.
                  yield return new WaitForEndOfFrame();

                  // A default Rect means the whole screen. Sizes are truncated to ints, so a width
                  // of 100.7 reads 100 pixels.
                  if (screenRect == default)
                  {
                      screenRect = new Rect(0, 0, Screen.width, Screen.height);
                  }

                  var texture = new Texture2D((int)screenRect.width, (int)screenRect.height, TextureFormat.RGBA32, false);
                  texture.ReadPixels(screenRect, 0, 0);
                  texture.Apply();

                  onCompleted?.Invoke(texture);
              }

              StartCoroutine(Shot());
          }

          public void GetScreenShotAsSprite(Rect screenRect, Action<Sprite, Texture2D> onCompleted)
          {
              GetScreenShotAsTexture(screenRect, (tex) =>
              {
                  var sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                  onCompleted?.Invoke(sprite, tex);
              });
          }

          public void GetScreenShotAsSpriteByRectTransform(RectTransform rectTransform, Action<Sprite, Texture2D> onCompleted)
          {
              Rect rect = GetScreenRectOfRectTransform(rectTransform);
              GetScreenShotAsSprite(rect, onCompleted);
          }

          public Rect GetWorldRectOfRectTransform(RectTransform rectTransform)
          {
              // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
              // order, so corners[0] and corners[2] span the rect.
              var rect = rectTransform.rect;
              Vector3[] corners = new Vector3[4];
              rectTransform.GetWorldCorners(corners);

              Vector2 bottomLeft = RectTransformUtility.WorldToScreenPoint(Canvas.worldCamera, corners[0]);
              Vector2 topRight = RectTransformUtility.WorldToScreenPoint(Canvas.worldCamera, corners[2]);

              // The width and height are in screen pixels, while x and y below stay the world
              // position of the bottom-left corner.
              float width = topRight.x - bottomLeft.x;
              float height = topRight.y - bottomLeft.y;

              rect.width = width;
              rect.height = height;
              rect.x = corners[0].x;
              rect.y = corners[0].y;
              return rect;
          }

          public Rect GetScreenRectOfRectTransform(RectTransform rectTransform)
          {
              var rect = GetWorldRectOfRectTransform(rectTransform);
              // Only the position needs converting because the size is already in screen pixels;
              // the point is rebuilt with z set to 0.
              var bottomLeft = RectTransformUtility.WorldToScreenPoint(Canvas.worldCamera, new Vector3(rect.x, rect.y));
              return new Rect(bottomLeft.x, bottomLeft.y, rect.width, rect.height);
          }

          public bool IsRectInOtherRange(RectTransform checkedRectTransform, RectTransform otherRectTransform)
          {
              var checkedRect = checkedRectTransform.rect;
              // rect.x and rect.y give the local bottom-left relative to the pivot, so each rect
              // gets a world position but keeps its local width and height.
              var p = checkedRectTransform.TransformPoint(new Vector3(checkedRect.x, checkedRect.y));
              checkedRect.x = p.x;
              checkedRect.y = p.y;

              var otherRect = otherRectTransform.rect;
              var op = otherRectTransform.TransformPoint(new Vector3(otherRect.x, otherRect.y));
              otherRect.x = op.x;
              otherRect.y = op.y;

              // Any overlap returns true, not only full containment.
              return otherRect.Overlaps(checkedRect);
          }

          private void OnUIClosed(UIModule ui)
          {
              if (ui is UIPanel uiPanel)
              {
                  // The manager unhooks, announces the close, then drops the entry for the runtime
                  // type, so a later OpenPanel goes through the load path.
                  ui.OnUIClosed -= OnUIClosed;
                  OnPanelClosed?.Invoke(uiPanel);
                  panelDict.Remove(uiPanel.GetType());
              }
              else if (ui is SubUI subUI)
              {
                  OnSubUIClosed?.Invoke(subUI);
              }
          }

          private void OnUIOpened(UIModule ui)
          {
              if (ui is UIPanel uiPanel)
              {
                  // Because this handler unhooks itself, OnPanelOpened fires only for a panel
                  // instance's first open, while sub UI handlers stay attached.
                  ui.OnUIOpened -= OnUIOpened;
                  OnPanelOpened?.Invoke(uiPanel);
              }
              else if (ui is SubUI subUI)
              {
                  OnSubUIOpened?.Invoke(subUI);
              }
          }

          public void ShowGlobalMask()
          {
              GlobalMaskCanvas.gameObject.SetActive(true);
          }

          public void TryHideGlobalMask()
          {
              // The mask is hidden when at most one registered panel needs it: a closing panel
              // asks while it is still registered, so it counts as that one.
              if (panelDict.Values.Sum(panel => panel.NeedGlobalMask ? 1 : 0) <= 1)
              {
                  // With two registered panels needing the mask the sum is 2, so the mask stays
                  // visible.
                  GlobalMaskCanvas.gameObject.SetActive(false);
              }
          }
      }
  }
