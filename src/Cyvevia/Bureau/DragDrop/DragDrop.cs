/*
 * Lets any WPF element take part in drag and drop through attached properties. Turning
 * IsDragSource on hooks the mouse events: a press over a data item records the start point, and a
 * move past the system drag distance asks the IDragSource for the data and starts a system drag.
 * Turning IsDropTarget on hooks the drag events: each DragEnter and DragOver asks the IDropTarget
 * for the effect and shows its adorner, and Drop hands the data to it. The pending drag and the
 * shown adorner live in static fields shared by every element, so only one drag is handled at a
 * time.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Cyvevia.Bureau.DragDrop
{
    /// <summary>
    /// Attached properties that route WPF drag events of a control to its handler: the DragHandler
    /// or DropHandler set on it, else its DataContext when that implements IDragSource/IDropTarget.
    /// Example: &lt;TreeView dd:DragDrop.IsDragSource="True" dd:DragDrop.IsDropTarget="True" /&gt;
    /// with xmlns:dd="clr-namespace:Cyvevia.Bureau.DragDrop".
    /// </summary>
    public static class DragDrop
    {
        /// <summary>
        /// Format under which the dragged Data travels in the data object.
        /// </summary>
        private const string DataFormat = "Cyvevia.Bureau.DragDrop";

        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, IsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, IsDropTargetChanged));

        /// <summary>
        /// An explicit handler wins over the DataContext; when none is set, the DataContext is used
        /// if it implements the interface.
        /// </summary>
        public static readonly DependencyProperty DragHandlerProperty = DependencyProperty.RegisterAttached(
            "DragHandler", typeof(IDragSource), typeof(DragDrop));

        public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached(
            "DropHandler", typeof(IDropTarget), typeof(DragDrop));

        /// <summary>
        /// Position, relative to the source control, of a press that may start a drag; null when no
        /// drag is pending.
        /// </summary>
        private static Point? dragStart;
        /// <summary>
        /// The data item under that press, which is passed to the handler in DragInfo.
        /// </summary>
        private static object dragItem;
        /// <summary>
        /// The single drop adorner on screen, whichever element it covers.
        /// </summary>
        private static Adorner adorner;

        public static bool GetIsDragSource(UIElement target) => (bool)target.GetValue(IsDragSourceProperty);

        public static void SetIsDragSource(UIElement target, bool value) => target.SetValue(IsDragSourceProperty, value);

        public static bool GetIsDropTarget(UIElement target) => (bool)target.GetValue(IsDropTargetProperty);

        public static void SetIsDropTarget(UIElement target, bool value) => target.SetValue(IsDropTargetProperty, value);

        public static IDragSource GetDragHandler(UIElement target) => (IDragSource)target.GetValue(DragHandlerProperty);

        public static void SetDragHandler(UIElement target, IDragSource value) => target.SetValue(DragHandlerProperty, value);

        public static IDropTarget GetDropHandler(UIElement target) => (IDropTarget)target.GetValue(DropHandlerProperty);

        public static void SetDropHandler(UIElement target, IDropTarget value) => target.SetValue(DropHandlerProperty, value);

        private static void IsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            // Handlers are removed first so that setting true twice does not subscribe them twice;
            // removing a handler that was never added does nothing.
            element.PreviewMouseLeftButtonDown -= MouseDown;
            element.PreviewMouseMove -= MouseMove;
            element.PreviewMouseLeftButtonUp -= MouseUp;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += MouseDown;
                element.PreviewMouseMove += MouseMove;
                element.PreviewMouseLeftButtonUp += MouseUp;
            }
        }

        private static void IsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            // AllowDrop follows the property; without it, WPF raises no drag events on the
            // element.
            element.AllowDrop = (bool)e.NewValue;
            element.PreviewDragEnter -= DragOver;
            element.PreviewDragOver -= DragOver;
            element.PreviewDragLeave -= DragLeave;
            element.PreviewDrop -= Drop;
            if ((bool)e.NewValue)
            {
                // DragEnter and DragOver share one handler, so the adorner appears as soon as a
                // drag enters.
                element.PreviewDragEnter += DragOver;
                element.PreviewDragOver += DragOver;
                element.PreviewDragLeave += DragLeave;
                element.PreviewDrop += Drop;
            }
        }

        /// <summary>
        /// Remembers where a drag may start; only a press on a data item can start one.
        /// </summary>
        private static void MouseDown(object sender, MouseButtonEventArgs e)
        {
            var control = (FrameworkElement)sender;
            // A press outside any item leaves dragItem null and no drag pending.
            dragItem = ItemAt(control, e.OriginalSource, out _);
            dragStart = dragItem != null ? e.GetPosition(control) : (Point?)null;
        }

        private static void MouseUp(object sender, MouseButtonEventArgs e)
        {
            dragStart = null;
        }

        /// <summary>
        /// Once the mouse has moved the system drag distance, asks the handler what to drag and
        /// starts the drag with the data under the private format plus each additional format.
        /// </summary>
        private static void MouseMove(object sender, MouseEventArgs e)
        {
            var control = (FrameworkElement)sender;
            // The button check also covers a release that MouseUp did not see, such as one outside
            // the element.
            if (dragStart == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var moved = e.GetPosition(control) - dragStart.Value;
            // The drag starts once either axis reaches its system minimum. With both minimums at
            // 4, a move of (3, 5) starts it and (3, 3) does not.
            if (System.Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance
                && System.Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            // Cleared before the drag starts so that later moves do not start another drag.
            dragStart = null;
            var handler = GetDragHandler(control) ?? control.DataContext as IDragSource;
            if (handler == null)
            {
                return;
            }

            var dragInfo = new DragInfo(control, dragItem);
            // The handler fills in Data and Effects and may add further formats; a null list adds
            // none.
            handler.StartDrag(dragInfo, out IEnumerable<DragData> additionalData);
            // Without data or an allowed effect, no drag starts.
            if (dragInfo.Data == null || dragInfo.Effects == DragDropEffects.None)
            {
                return;
            }

            // The payload travels under the private format, where CreateDropInfo reads it back as
            // the object itself. Further formats, such as a file list, let other programs accept
            // the drop.
            var dataObject = new DataObject(DataFormat, dragInfo.Data);
            foreach (var dragData in additionalData ?? new DragData[0])
            {
                dataObject.SetData(dragData.Format, dragData.Data);
            }

            // Blocks until the drag ends.
            System.Windows.DragDrop.DoDragDrop(control, dataObject, dragInfo.Effects);
        }

        /// <summary>
        /// Asks the drop handler for the effect and shows its adorner over the item (or control).
        /// </summary>
        private static void DragOver(object sender, DragEventArgs e)
        {
            var control = (FrameworkElement)sender;
            var handler = GetDropHandler(control) ?? control.DataContext as IDropTarget;
            if (handler == null)
            {
                return;
            }

            var dropInfo = CreateDropInfo(control, e, out FrameworkElement container);
            handler.DragOver(dropInfo);
            e.Effects = dropInfo.Effects;
            // Handled stops the event here, so no later handler changes the effect.
            e.Handled = true;
            // The adorner is replaced when the pointer reaches another container or the handler
            // asks for another adorner type. When no type is asked for, the old adorner is removed
            // and none is added.
            if (adorner != null && (adorner.AdornedElement != container || adorner.GetType() != dropInfo.DropTargetAdorner))
            {
                RemoveAdorner();
            }

            // No adorner is shown when the container has no adorner layer above it.
            var layer = AdornerLayer.GetAdornerLayer(container);
            if (adorner == null && dropInfo.DropTargetAdorner != null && layer != null)
            {
                // The adorner type needs a public constructor that takes the adorned element.
                adorner = (Adorner)System.Activator.CreateInstance(dropInfo.DropTargetAdorner, container);
                layer.Add(adorner);
            }
        }

        private static void DragLeave(object sender, DragEventArgs e)
        {
            RemoveAdorner();
        }

        private static void Drop(object sender, DragEventArgs e)
        {
            // Removed before the handler runs, so the adorner is gone even if Drop throws.
            RemoveAdorner();
            var control = (FrameworkElement)sender;
            var handler = GetDropHandler(control) ?? control.DataContext as IDropTarget;
            if (handler == null)
            {
                return;
            }

            var dropInfo = CreateDropInfo(control, e, out _);
            handler.Drop(dropInfo);
            // This effect becomes the result that DoDragDrop returns to the drag source.
            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        private static DropInfo CreateDropInfo(FrameworkElement control, DragEventArgs e, out FrameworkElement container)
        {
            // Drags started by this class carry their object under the private format. Any other
            // drag, such as files from the shell, reaches the handler as the raw IDataObject.
            var data = e.Data.GetDataPresent(DataFormat) ? e.Data.GetData(DataFormat) : e.Data;
            return new DropInfo(data, ItemAt(control, e.OriginalSource, out container), control);
        }

        private static void RemoveAdorner()
        {
            if (adorner != null)
            {
                // The null check covers an element that no longer has an adorner layer.
                AdornerLayer.GetAdornerLayer(adorner.AdornedElement)?.Remove(adorner);
                adorner = null;
            }
        }

        /// <summary>
        /// The data item under source inside control: the first DataContext on the way up that is
        /// not the control's own; container is the outermost element carrying it (else the control).
        /// </summary>
        private static object ItemAt(FrameworkElement control, object source, out FrameworkElement container)
        {
            object item = null;
            container = control;
            // Walks from the element that was hit up to the control. It follows the visual tree
            // for visuals and the logical tree for other elements, such as text runs.
            for (var d = source as DependencyObject; d != null && d != control; d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d))
            {
                var element = d as FrameworkElement;
                if (element == null)
                {
                    continue;
                }

                // The first DataContext that differs from the control's own is the item, for
                // example the object shown by a TreeViewItem.
                if (item == null && element.DataContext != null && element.DataContext != control.DataContext)
                {
                    item = element.DataContext;
                }

                // container moves on to each higher element with the same DataContext, so it ends
                // at the outermost one, such as the item container rather than a TextBlock inside
                // it.
                if (item != null && element.DataContext == item)
                {
                    container = element;
                }
            }

            return item;
        }
    }
}
