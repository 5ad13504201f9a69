using System.Collections.Generic;

namespace Cyvevia.Bureau.DragDrop
{
    /// <summary>
    /// Handler of drags from a control marked with DragDrop.IsDragSource.
    /// </summary>
    public interface IDragSource
    {
        /// <summary>
        /// Sets the dragged Data and the allowed Effects; additionalData adds further formats
        /// (e.g. FileDrop) to the dragged data object. No Data or no Effects means no drag.
        /// </summary>
        void StartDrag(DragInfo dragInfo, out IEnumerable<DragData> additionalData);
    }
}
