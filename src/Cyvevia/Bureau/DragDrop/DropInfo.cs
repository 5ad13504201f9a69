using System;
using System.Windows;

namespace Cyvevia.Bureau.DragDrop
{
    /// <summary>
    /// A drag over or a drop on a drop target; the handler sets Effects and DropTargetAdorner.
    /// </summary>
    public class DropInfo
    {
        public DropInfo(object data, object targetItem, object visualTarget)
        {
            Data = data;
            TargetItem = targetItem;
            VisualTarget = visualTarget;
        }

        /// <summary>
        /// The dragged data when the drag started in this framework, else the data object itself
        /// (files or Outlook items from outside).
        /// </summary>
        public object Data { get; }

        /// <summary>
        /// The data item under the mouse, or null over no item.
        /// </summary>
        public object TargetItem { get; }

        /// <summary>
        /// The control marked as drop target.
        /// </summary>
        public object VisualTarget { get; }

        /// <summary>
        /// The adorner type shown over the target while dragging over it (see DropTargetAdorners).
        /// </summary>
        public Type DropTargetAdorner { get; set; }

        public DragDropEffects Effects { get; set; }
    }
}
