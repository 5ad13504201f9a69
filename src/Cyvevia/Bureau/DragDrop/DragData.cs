namespace Cyvevia.Bureau.DragDrop
{
    /// <summary>
    /// Data offered in a further format of a drag (e.g. DataFormats.FileDrop with file paths).
    /// </summary>
    public class DragData
    {
        public string Format { get; set; }

        public object Data { get; set; }
    }
}
