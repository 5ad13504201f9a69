/*
 * Declares a task taking a person, an administrator id as text, a dialog title, a flag forcing the
 * dialog and an isClient flag that defaults to true.
 */
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.Model
{
    public interface ISendEmailTask
    {
        void Do(Person person, string logInAdminId, string dialogTitle, bool alwaysShowDialog, bool isClient = true);
    }
}
