namespace Cyvevia.Bureau.DragDrop
{
    /// <summary>
    /// Handler of drops on a control marked with DragDrop.IsDropTarget.
    /// </summary>
    public interface IDropTarget
    {
        /// <summary>
        /// Sets Effects (and DropTargetAdorner) to tell whether the data can be dropped here.
        /// </summary>
        void DragOver(DropInfo dropInfo);

        void Drop(DropInfo dropInfo);
    }
}
