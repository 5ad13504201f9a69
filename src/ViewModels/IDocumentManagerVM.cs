using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    /// <summary>
    /// The document list of one client: the documents of the current folder node (or of the node and
    /// its subfolders as a flat list), with the commands that act on the selection.
    /// </summary>
    public interface IDocumentManagerVM : IClientHolder
    {
        /// <summary>
        /// Raised when the folder tree must be reloaded, e.g. after a drop created folders.
        /// </summary>
        event EventHandler<EventArgs> RefreshFolders;

        event EventHandler<EventArgs> DocumentsChanged;

        /// <summary>
        /// The client's id as a string.
        /// </summary>
        IBoundProperty<string> UniqueClientIdentifierB { get; set; }

        IBoundProperty<DocumentNode> DocumentNodeObjectB { get; set; }

        /// <summary>
        /// Full disk path of the current folder node.
        /// </summary>
        IBoundProperty<string> FolderNodePathB { get; set; }

        IBoundProperty<bool> IsAuthorizedToAdministrateDocumentsB { get; set; }

        /// <summary>
        /// Preview mode: the list can't be changed and its editing buttons are hidden.
        /// </summary>
        IBoundProperty<bool> ShowPreviewB { get; set; }

        IBoundProperty<bool> OpenFileIsEnabledB { get; set; }

        /// <summary>
        /// Lowercase extension with its dot (".docx"); empty lists every document.
        /// </summary>
        string FileExtensionFilter { get; set; }

        void Refresh();

        List<Document> GetSelectedDocuments();

        Task DocumentsValidationAsync(int clientId);
    }
}
