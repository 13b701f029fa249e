namespace DORDALIX.UIFramework
{
    /// <summary>
    /// Each name matches an "On{name}Event" property of UIEventListener.
    /// </summary>
    public enum UIEventType
    {
        PointerEnter,
        PointerExit,
        PointerDown,
        PointerUp,
        PointerClick,
        PointerMove,
        InitializePotentialDrag,
        BeginDrag,
        Drag,
        EndDrag,
        Drop,
        Submit,
        Cancel,
        Move,
        Scroll,
        Select,
        Deselect,
        UpdateSelected,
    }
}
