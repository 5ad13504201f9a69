using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Cyvevia.Bureau.DragDrop
{
    /// <summary>
    /// The adorner types a drop handler can choose.
    /// </summary>
    public static class DropTargetAdorners
    {
        public static Type Highlight => typeof(DropTargetHighlightAdorner);
    }

    /// <summary>
    /// Draws a rectangle around the element dragged over.
    /// </summary>
    public class DropTargetHighlightAdorner : Adorner
    {
        public DropTargetHighlightAdorner(UIElement adornedElement) : base(adornedElement)
        {
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(null, new Pen(SystemColors.HighlightBrush, 2), new Rect(AdornedElement.RenderSize));
        }
    }
}
