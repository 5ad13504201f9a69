using System.Windows.Controls;

namespace Cyvevia.Bureau.Base.NjControls.Buttons.IconButtons
{
    /// <summary>
    /// Icon button onto which documents are dropped to attach them to a mail.
    /// </summary>
    public class NjIconButtonAttachManyDocsToMail : Button
    {
    }
}
