using System.Windows;

namespace Cyvevia.Bureau.DragDrop
{
    /// <summary>
    /// A drag about to start: the source control, the dragged data and the allowed effects.
    /// </summary>
    public class DragInfo
    {
        public DragInfo(object visualSource, object data)
        {
            VisualSource = visualSource;
            Data = data;
        }

        /// <summary>
        /// The control marked as drag source.
        /// </summary>
        public object VisualSource { get; }

        /// <summary>
        /// The dragged data; at first the data item under the mouse.
        /// </summary>
        public object Data { get; set; }

        public DragDropEffects Effects { get; set; }
    }
}
