/*
 * Keeps the vertical layout group's sizing and vertical placement but replaces horizontal
 * placement: each child is stepped sideways by horizontalOffset per index, with the same rebuild
 * triggers as the grid group.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class CustomVerticalLayoutGroup : VerticalLayoutGroup
{
    public float horizontalOffset;

    protected override void OnEnable()
    {
        base.OnEnable();
        SetDirtyData();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        SetDirtyData();
    }

    protected override void OnDidApplyAnimationProperties()
    {
        SetDirtyData();
    }

    protected override void OnTransformChildrenChanged()
    {
        SetDirtyData();
    }

    private void SetDirtyData()
    {
        if (!IsActive())
            return;
        LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
    }

    public override void SetLayoutHorizontal()
    {
        for (int i = 0; i < rectChildren.Count; i++)
        {
            RectTransform child = rectChildren[i];
            // With padding.left 10 and offset 20, the third child (i = 2) lands at x = 50.
            float xpos = padding.left + horizontalOffset * i;
            SetChildAlongAxis(child, 0, xpos);
        }
    }
}
