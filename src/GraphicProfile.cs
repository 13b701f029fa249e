/*
 * Base for visual state profiles on a UI graphic. Unless NoAutoControl is set, Awake subscribes to
 * pointer enter, exit, down and up on its own GameObject, and OnDestroy removes those
 * subscriptions. These events become the abstract OnNormal, OnHover and OnPressed calls that
 * subclasses implement, and Start shows the normal state. Every handler does nothing while
 * Interactable is false. Turning interactability off calls the empty virtual OnSetNoInterable;
 * turning it back on changes nothing until the next pointer event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DORDALIX.UIFramework;

public abstract class GraphicProfile : UIBehaviour
{
    public Graphic TargetGraphic;
    public bool NoAutoControl;

    protected enum PointerPos { Outside, Inside }

    protected bool Interactable { get; private set; } = true;
    /// <summary>
    /// Starts as Outside; it lets pointer up return to hover only while the pointer is still over
    /// the graphic.
    /// </summary>
    protected PointerPos pointerPos;

    public abstract void OnNormal();
    public abstract void OnHover();
    public abstract void OnPressed();

    protected override void Awake()
    {
        base.Awake();

        if (NoAutoControl)
            return;

        gameObject.AddUIEventListener(UIEventType.PointerEnter, OnPointerEnter);
        gameObject.AddUIEventListener(UIEventType.PointerExit, OnPointerExit);
        gameObject.AddUIEventListener(UIEventType.PointerDown, OnPointerDown);
        gameObject.AddUIEventListener(UIEventType.PointerUp, OnPointerUp);
    }

    public void SetInteractable(bool interactable)
    {
        Interactable = interactable;
        if (!interactable)
        {
            OnSetNoInterable();
        }
    }

    public virtual void OnSetNoInterable()
    {

    }

    protected override void OnDestroy()
    {
        if (NoAutoControl)
            return;

        gameObject.RemoveUIEventListener(UIEventType.PointerEnter, OnPointerEnter);
        gameObject.RemoveUIEventListener(UIEventType.PointerExit, OnPointerExit);
        gameObject.RemoveUIEventListener(UIEventType.PointerDown, OnPointerDown);
        gameObject.RemoveUIEventListener(UIEventType.PointerUp, OnPointerUp);
    }

    protected override void Start()
    {
        if (NoAutoControl || !Interactable)
            return;

        OnNormal();
    }

    private void OnPointerEnter(BaseEventData baseEventData, object[] args)
    {
        if (NoAutoControl || !Interactable)
            return;

        OnHover();
        pointerPos = PointerPos.Inside;
    }

    private void OnPointerDown(BaseEventData baseEventData, object[] args)
    {
        if (NoAutoControl || !Interactable)
            return;

        OnPressed();
    }

    private void OnPointerExit(BaseEventData baseEventData, object[] args)
    {
        if (NoAutoControl || !Interactable)
            return;

        OnNormal();
        pointerPos = PointerPos.Outside;
    }

    private void OnPointerUp(BaseEventData baseEventData, object[] args)
    {
        if (NoAutoControl || !Interactable)
            return;

        // After pressing and then leaving, exit has already applied the normal state, so releasing
        // outside changes nothing.
        if (pointerPos == PointerPos.Inside)
            OnHover();
    }

}
