/*
 * Open or closed, the two states a UI element reports.
 */
namespace DORDALIX.UIFramework
{
    public enum UIState
    {
        Opened,
        Closed,
    }
}
