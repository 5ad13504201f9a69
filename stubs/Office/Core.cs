// Stands in for Microsoft.Office.Core (office.dll, the shared Office type library): only what the module calls.
namespace Microsoft.Office.Core
{
    /// <summary>
    /// Kind of a shape in an Office document.
    /// </summary>
    public enum MsoShapeType
    {
        msoTextBox
    }
}
