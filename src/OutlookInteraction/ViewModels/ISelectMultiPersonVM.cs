/*
 * Declares an OK/Cancel dialog view model for choosing email recipients: it is initialised from a
 * list of persons or from one person, exposes bound persons and recipient types, and reports
 * whether OK ran, the selected tag ids and template name/value data.
 */
using System.Collections.Generic;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.ViewModels
{
    public interface ISelectMultiPersonVM: IOkCancelCommands, ICanRequestClose
    {
        void Init(List<SlimPersonSelectEmail> persons);
        bool IsOkExecuted { get; set; }
        IBoundCollection<SlimPersonSelectEmail> PersonsB { get; set; }
        void Init(Person person);
        /// <summary>
        /// The contact list is passed by ref, so an implementation may replace the caller's list
        /// rather than only fill it.
        /// </summary>
        bool CheckIfClientHasMultiEmails(Person client, ref List<SlimPersonSelectEmail> contactPersonList);
        IBoundCollection<EmailRecipientTypeEnum> EmailRecipientTypesB { get; set; }
        int[] SelectedTagsIds { get; }
        List<KeyValuePair<string, string>> GetTemplateData();
    }
}
