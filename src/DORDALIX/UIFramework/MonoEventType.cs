namespace DORDALIX.UIFramework
{
    /// <summary>
    /// Each name matches an "On{name}Event" property of MonoEventListener.
    /// </summary>
    public enum MonoEventType
    {
        MouseOver,
        Update,
        LateUpdate,
        FixedUpdate,
        Destroy,
    }
}
