/*
 * Checks documents out by copying the archive file to a local path under the checkout folder and
 * recording the checkout, with an MD5 hash of the copy, on the document record. Check-in copies
 * the local file back only when its hash differs from the recorded one, then clears the checkout
 * fields. The checkout path is read per call from the logged-in user's Setting row through a
 * database context opened for that call. DocumentDataFacade must be set before the single-document
 * or batch check-in, checkout or undo methods run. The batch methods sort each document's result
 * into out lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using log4net;
using Cyvevia.Bureau.Base;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Facades.Impl
{
    /// <summary>
    /// Checks documents out to the logged-in administrator's checkout folder and back in. A
    /// document's local copy lies at checkout path\client id\its folder below the client\file name,
    /// the archive's layout. The checkout path is a Setting row of the administrator; without one
    /// the default path is used.
    /// </summary>
    internal class CheckoutFacade : ICheckoutFacade
    {
        /// <summary>
        /// Name of the Setting row that holds an administrator's checkout path; rows are found by
        /// AdministratorFk together with this name.
        /// </summary>
        private const string CheckoutPathSettingName = "CheckoutPath";
        /// <summary>
        /// Folder created under MyDocuments when an administrator has no checkout path setting.
        /// </summary>
        private const string DefaultFolderName = "Checkout";
        private static readonly ILog Log = LogManager.GetLogger(typeof(CheckoutFacade));
        private readonly ISetupConfigurator setupConfigurator;
        private readonly IAppServices appServices;
        private readonly IDocumentFacade documentFacade;

        public CheckoutFacade(ISetupConfigurator setupConfigurator, IAppServices appServices)
        {
            this.setupConfigurator = setupConfigurator;
            this.appServices = appServices;
            // Resolved once here and used by every path, lock and archive lookup below.
            documentFacade = setupConfigurator.Resolve<IDocumentFacade>();
        }

        /// <summary>
        /// CheckoutFile, CheckinFile and UndoFileCheckout call this without a null check, so it
        /// must be assigned first.
        /// </summary>
        public IDocumentDataFacade DocumentDataFacade { get; set; }

        public void SetNewCheckoutPath(int adminId, string path, IBureauDbContext context)
        {
            // The existing row is updated in place, so repeated calls through this method keep a
            // single row per administrator.
            var setting = FindCheckoutPathSetting(adminId, context)
                          ?? context.Settings.Add(new Setting { AdministratorFk = adminId, Name = CheckoutPathSettingName });
            setting.Value = path;
            context.SaveChanges();
        }

        public void SetDefaultAsNewCheckoutPath(int adminId, IBureauDbContext context)
        {
            var setting = FindCheckoutPathSetting(adminId, context);
            // Removing the row makes GetCurrentCheckoutPath fall back to GetDefaultPath; with no
            // row nothing is saved.
            if (setting != null)
            {
                context.Settings.Remove(setting);
                context.SaveChanges();
            }
        }

        public string GetCurrentCheckoutPath(int adminId, IBureauDbContext context)
        {
            // A missing row or a row with a null Value both give the default path.
            return FindCheckoutPathSetting(adminId, context)?.Value ?? GetDefaultPath();
        }

        public string GetDefaultPath()
        {
            // The folder named "Checkout" inside the current user's Documents folder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), DefaultFolderName);
        }

        private static Setting FindCheckoutPathSetting(int adminId, IBureauDbContext context)
        {
            // Should several rows match, the first one returned wins.
            return context.Settings.FirstOrDefault(x => x.AdministratorFk == adminId && x.Name == CheckoutPathSettingName);
        }

        public CheckoutFacadeResultEnum CheckoutFile(int documentId)
        {
            var document = DocumentDataFacade.GetDocument(documentId, false);
            if (document == null)
                return CheckoutFacadeResultEnum.SafeFailure;
            var archivePath = documentFacade.GetDocumentPath(document);
            // Computed outside the try, so a failure reading the checkout path setting propagates
            // to the caller instead of becoming a result.
            var localPath = GetLocalPath(document, null);
            try
            {
                // A missing archive file ends the checkout before anything is written locally or
                // in the record.
                if (!File.Exists(archivePath))
                    return CheckoutFacadeResultEnum.SafeFailure;
                // Both copies are checked before any folder is created or file copied, so a locked
                // file leaves everything unchanged.
                if (documentFacade.IsFileLocked(archivePath) || documentFacade.IsFileLocked(localPath))
                    return CheckoutFacadeResultEnum.FileIsLocked;
                // Creates the client folder and every subfolder on the way; the copy overwrites
                // any earlier local copy.
                Directory.CreateDirectory(Path.GetDirectoryName(localPath));
                File.Copy(archivePath, localPath, true);
            }
            catch (Exception e)
            {
                Log.Error(ResourcesDocumentManagerModule.Error_While_Checking_Out + " " + localPath, e);
                // The record has not been touched yet, so this failure leaves the document not
                // checked out.
                return CheckoutFacadeResultEnum.SafeFailure;
            }

            try
            {
                document.IsCheckedOut = true;
                document.CheckedOutByFk = appServices.LoggedInUserId;
                // The hash is taken from the local copy just written, so CheckinFile can tell
                // whether it was edited since.
                document.CheckedOutCheckSum = GetFileHash(localPath);
                DocumentDataFacade.SaveChanges();
                return CheckoutFacadeResultEnum.Ok;
            }
            catch (Exception e)
            {
                // The record may or may not have been written.
                Log.Error(ResourcesDocumentManagerModule.Error_While_Checking_Out + " " + documentId, e);
                return CheckoutFacadeResultEnum.UnsafeFailure;
            }
        }

        /// <summary>
        /// alternatePath, when given, replaces the computed local path as the file to check in.
        /// </summary>
        public CheckoutFacadeResultEnum CheckinFile(int documentId, string alternatePath = null)
        {
            var document = DocumentDataFacade.GetDocument(documentId, true);
            if (document == null)
                return CheckoutFacadeResultEnum.SafeFailure;
            var archivePath = documentFacade.GetDocumentPath(document);
            var localPath = GetLocalPath(document, alternatePath);
            // These checks run before the try and before any copy, so these results leave the
            // archive and the record unchanged.
            if (!File.Exists(localPath))
                return CheckoutFacadeResultEnum.SafeFailure;
            if (documentFacade.IsFileLocked(localPath) || documentFacade.IsFileLocked(archivePath))
                return CheckoutFacadeResultEnum.FileIsLocked;

            try
            {
                // An unchanged file leaves the archive file as it is.
                if (GetFileHash(localPath) != document.CheckedOutCheckSum)
                {
                    // Overwrites the archive file with the edited local copy.
                    File.Copy(localPath, archivePath, true);
                    document.UpdatedOn = DateTime.Now;
                    document.UpdatedBy = appServices.LoggedInUserId;
                }
                // This single save writes the UpdatedOn and UpdatedBy values set above together
                // with the cleared checkout fields.
                ClearCheckout(document);
                return CheckoutFacadeResultEnum.Ok;
            }
            catch (Exception e)
            {
                // The archive file may be half written, or written while the record still says
                // checked out.
                Log.Error(ResourcesDocumentManagerModule.Error_Checking_In_File + " " + archivePath, e);
                return CheckoutFacadeResultEnum.UnsafeFailure;
            }
        }

        /// <summary>
        /// Only the record is reset; the local copy stays on disk and the archive file is not
        /// touched.
        /// </summary>
        public CheckoutFacadeResultEnum UndoFileCheckout(int documentId)
        {
            var document = DocumentDataFacade.GetDocument(documentId, true);
            if (document == null)
                return CheckoutFacadeResultEnum.SafeFailure;
            try
            {
                ClearCheckout(document);
                return CheckoutFacadeResultEnum.Ok;
            }
            catch (Exception e)
            {
                Log.Error(ResourcesDocumentManagerModule.Something_Went_Wrong_While_Revising_The_Checkedout_File + documentId, e);
                return CheckoutFacadeResultEnum.SafeFailure;
            }
        }

        /// <summary>
        /// Resets every checkout field, including the stored hash, and saves at once.
        /// </summary>
        private void ClearCheckout(Document document)
        {
            document.IsCheckedOut = false;
            document.CheckedOutByFk = null;
            document.AdminCheckedOutBy = null;
            document.CheckedOutCheckSum = null;
            DocumentDataFacade.SaveChanges();
        }

        /// <summary>
        /// The local copy of the document in the logged-in administrator's client folder, or
        /// alternatePath when given.
        /// </summary>
        private string GetLocalPath(Document document, string alternatePath)
        {
            // Example: checkout path D:\Co, client 12, relative path Tax\Forms and file a.docx
            // give D:\Co\12\Tax\Forms\a.docx.
            return alternatePath ?? Path.Combine(GetCurrentClientFolderPath(document.DocumentNode.ClientFk),
                document.DocumentNode.RelativePathWithoutClientId, document.FileName);
        }

        public List<string> GetExternalFoldersForClient(int clientId)
        {
            var folder = GetCurrentClientFolderPath(clientId);
            // Zero or one folder: the client's folder under the current checkout path, if it
            // exists.
            return Directory.Exists(folder) ? new List<string> { folder } : new List<string>();
        }

        public bool CreateExternalClientFolder(Person client)
        {
            try
            {
                // Succeeds when the folder already exists.
                Directory.CreateDirectory(GetCurrentClientFolderPath(client.Id));
                return true;
            }
            catch (Exception e)
            {
                Log.Error(ResourcesDocumentManagerModule.Error_Creating_Client_Root_Checkout_Folder, e);
                return false;
            }
        }

        /// <summary>
        /// The key is the folder below the client folder, written with '\' as in DocumentNode
        /// paths, combined with the file name.
        /// </summary>
        public Dictionary<string, HashSet<string>> GetExternalFilesForClient(int clientId)
        {
            var result = new Dictionary<string, HashSet<string>>();
            foreach (var folder in GetExternalFoldersForClient(clientId))
            {
                // Walks every file in the client folder and all its subfolders.
                foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    // Example: folder D:\Co\12 and file D:\Co\12\Tax\Forms\a.docx give
                    // "\Tax\Forms", trimmed to "Tax\Forms", so the key is Tax\Forms\a.docx; a file
                    // directly in the folder gets its bare file name as key.
                    var relativeFolder = Path.GetDirectoryName(file).Substring(folder.Length)
                        .Trim(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '\\');
                    var key = Path.Combine(relativeFolder, Path.GetFileName(file));
                    // Each key maps to the set of full paths found for it, so equal keys from
                    // different folders collect in one set.
                    if (!result.ContainsKey(key))
                        result.Add(key, new HashSet<string>());
                    result[key].Add(file);
                }
            }
            return result;
        }

        public string GetCurrentClientFolderPath(int clientId, string currCheckPath = null)
        {
            // Without a path given, the logged-in user's setting is read through a context opened
            // and disposed here; passing a path skips that database read.
            if (currCheckPath == null)
            {
                using (var context = setupConfigurator.Resolve<IBureauDbContext>())
                {
                    currCheckPath = GetCurrentCheckoutPath(appServices.LoggedInUserId, context);
                }
            }
            // The client's id, as a string, is the name of its folder below the checkout path.
            return Path.Combine(currCheckPath, clientId.ToString());
        }

        public string GetFileHash(string externalFilePath)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(externalFilePath))
            {
                // BitConverter gives pairs such as "AB-CD"; removing the dashes leaves 32
                // uppercase hex digits, the form stored in CheckedOutCheckSum.
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
            }
        }

        /// <summary>
        /// Keys are document ids and values the local paths passed as alternatePath; Ok results go
        /// to no list.
        /// </summary>
        public void CheckinFiles(Dictionary<int, string> toCheckin, out List<int> safeFails, out List<int> unsafeFails, out List<string> filesLocked)
        {
            safeFails = new List<int>();
            unsafeFails = new List<int>();
            filesLocked = new List<string>();
            foreach (var item in toCheckin)
            {
                switch (CheckinFile(item.Key, item.Value))
                {
                    case CheckoutFacadeResultEnum.SafeFailure:
                        safeFails.Add(item.Key);
                        break;
                    case CheckoutFacadeResultEnum.UnsafeFailure:
                        unsafeFails.Add(item.Key);
                        break;
                    case CheckoutFacadeResultEnum.FileIsLocked:
                        // Locked files are reported by path here, while the other failure lists
                        // hold document ids.
                        filesLocked.Add(item.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Same sorting as CheckinFiles, but locked files are reported by document id.
        /// </summary>
        public void CheckoutFiles(List<int> documentsPendingCheckout, out List<int> safeFails, out List<int> nonSafeFails, out List<int> filesLocked)
        {
            safeFails = new List<int>();
            nonSafeFails = new List<int>();
            filesLocked = new List<int>();
            foreach (var documentId in documentsPendingCheckout)
            {
                switch (CheckoutFile(documentId))
                {
                    case CheckoutFacadeResultEnum.SafeFailure:
                        safeFails.Add(documentId);
                        break;
                    case CheckoutFacadeResultEnum.UnsafeFailure:
                        nonSafeFails.Add(documentId);
                        break;
                    case CheckoutFacadeResultEnum.FileIsLocked:
                        filesLocked.Add(documentId);
                        break;
                }
            }
        }

        public void CheckoutFiles(List<int> documentsPendingCheckout, Person client, out List<int> safeFails, out List<int> nonSafeFails, out List<int> filesLocked)
        {
            // When the client folder can't be created, every document is reported as a safe
            // failure without trying to check it out.
            if (!CreateExternalClientFolder(client))
            {
                // Nothing was copied or marked.
                safeFails = documentsPendingCheckout.ToList();
                nonSafeFails = new List<int>();
                filesLocked = new List<int>();
                return;
            }
            // The folder exists now, so each document goes through CheckoutFile.
            CheckoutFiles(documentsPendingCheckout, out safeFails, out nonSafeFails, out filesLocked);
        }
    }
}
