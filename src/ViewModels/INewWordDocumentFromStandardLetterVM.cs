/*
 * Declares an OK/Cancel dialog that builds a Word document from a standard letter. It binds the
 * chosen IDocumentInfo, the target folder, file name, extension and error message. Recipient
 * fields cover the name, attention line, company and postal address, and user fields cover title,
 * names and office address. After OK, callers read the resolved file name, with
 * FullyQualifiedClientFolderPath and ParentNodeId giving where the document belongs.
 */
using Cyvevia.Base.Services.DialogService.DialogProvider;
using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    public interface INewWordDocumentFromStandardLetterVM : 
        IOkCancelCommands, ICanRequestClose
    {
        IBoundProperty<IDocumentInfo> SelectedDocumentInfoB { get; set; }
        IBoundProperty<string> CreateDocumentInFolderB { get; set; }
        IBoundProperty<string> FileNameToCreateB { get; set; }
        IBoundProperty<string> ErrorMessageB { get; set; }
        IBoundProperty<string> FileExtensionB { get; set; }

        /// <summary>
        /// RecipientNameB has only a getter, unlike the other recipient fields, so the view cannot
        /// replace this wrapper.
        /// </summary>
        IBoundProperty<string> RecipientNameB { get; }

        Person Client { get; set; }
        IBoundProperty<string> ClientFullNameB { get; set; }

        IBoundProperty<string> AttentionB { get; set; }

        /// <summary>
        /// The recipient's company and two-line postal address with postcode and city are separate
        /// bound strings, so each can be edited and bound on its own.
        /// </summary>
        IBoundProperty<string> RecipientCompanyNameB { get; set; }
        IBoundProperty<string> RecipientPostAddress1B { get; set; }
        IBoundProperty<string> RecipientPostAddress2B { get; set; }
        IBoundProperty<string> RecipientPostPostNoB { get; set; }
        IBoundProperty<string> RecipientPostCityB { get; set; }

        IBoundProperty<string> UserAccountantTitleB { get; set; }
        IBoundProperty<string> UserLastNameB { get; set; }
        IBoundProperty<string> UserFirstNameB { get; set; }
        IBoundProperty<string> UserOfficePostAddressB { get; set; }
        IBoundProperty<string> UserOfficePostPostNoB { get; set; }
        IBoundProperty<string> UserOfficePostCityB { get; set; }

        /// <summary>
        /// RecipientB holds the recipient Person itself, next to the flattened text fields above.
        /// </summary>
        IBoundProperty<Person> RecipientB { get; set; }

        bool OkClicked { get; set; }
        /// <summary>
        /// ResolvedWordFileNameWithExtension has only a getter; it is read after the dialog, unlike
        /// the settable folder path and parent id below.
        /// </summary>
        string ResolvedWordFileNameWithExtension { get; }
        string FullyQualifiedClientFolderPath { get; set; }
        int ParentNodeId { get; set; }
    }
}
