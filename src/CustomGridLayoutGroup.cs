/*
 * Lays out the group's child rects in a grid. The column count comes from the group's width.
 * Children are placed by index, row by row, and columns or rows are mirrored for the right or
 * lower start corners. startOffset skews each row and column. Enabling, disabling, animation
 * changes and child changes mark the layout for rebuild; placement happens in the layout-input
 * passes, so both SetLayout passes are empty.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class CustomGridLayoutGroup : LayoutGroup
{
    public TextAnchor startCorner = TextAnchor.UpperLeft;
    public Vector2 cellSize = new Vector2(100, 100);
    public Vector2 spacing = new Vector2(0, 0);
    public Vector2 startOffset = new Vector2(0, 0);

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

    public override void CalculateLayoutInputVertical()
    {
        UpdateLayout();
    }

    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();
        UpdateLayout();
    }

    public override void SetLayoutHorizontal() { }

    public override void SetLayoutVertical() { }

    private void UpdateLayout()
    {
        if (transform == null)
            return;

        var groupRect = rectTransform.rect;

        // Example: width 320, spacing 10, no padding and cells 100 wide give floor(330 / 110) = 3
        // columns; adding spacing once accounts for the last column having no gap after it.
        int elementCountX = Mathf.FloorToInt((groupRect.width + spacing.x - padding.horizontal) / (cellSize.x + spacing.x));

        // A group narrower than one cell, or of zero width, still gets one column.
        elementCountX = Mathf.Max(1, elementCountX);

        for (int i = 0; i < rectChildren.Count; i++)
        {
            RectTransform rect = rectChildren[i];

            float xPos = i % elementCountX;
            float yPos = Mathf.Floor((float)i / elementCountX);

            switch (startCorner)
            {
                case TextAnchor.UpperRight:
                    xPos = elementCountX - 1 - xPos;
                    break;
                case TextAnchor.LowerLeft:
                    // Rows count into negative values, so row 0 becomes -1 and later rows go
                    // further toward the negative side.
                    yPos = -yPos - 1;
                    break;
                case TextAnchor.LowerRight:
                    xPos = elementCountX - 1 - xPos;
                    yPos = -yPos - 1;
                    break;
            }

            var pos = new Vector2(xPos * (cellSize.x + spacing.x), yPos * (cellSize.y + spacing.y));
            // Each row shifts x by startOffset.x and each column shifts y by startOffset.y, giving
            // a slanted grid.
            pos += new Vector2(startOffset.x * yPos, startOffset.y * xPos);

            SetChildAlongAxis(rect, 0, padding.left + pos.x, cellSize.x);
            SetChildAlongAxis(rect, 1, padding.top + pos.y, cellSize.y);
        }
    }
}
