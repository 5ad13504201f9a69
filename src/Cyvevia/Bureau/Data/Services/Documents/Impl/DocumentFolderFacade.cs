/*
 * Keeps DocumentNode rows and the folders they name under the document root in step. A node's Path
 * is relative to the root and joins its ancestors' names with backslashes, so WithSubNodes finds a
 * subtree by path prefix and Repath rewrites a whole subtree after a rename or move.
 * GetClientRootNode makes sure a client's top node and folder exist. The create, rename and delete
 * methods change the disk first and save the rows afterwards.
 * CheckAndShowIfFolderContainsOrphanedFiles compares a folder's files with the documents stored
 * for its subtree.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyvevia.Base.Services.DialogService;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using Cyvevia.Bureau.Base.Data.DbFacades.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;

namespace Cyvevia.Bureau.Data.Services.Documents.Impl
{
    public class DocumentFolderFacade : BaseDataFacade, IDocumentFolderFacade
    {
        public DocumentFolderFacade(ISetupConfigurator configurator, IBureauDbContext context) : base(configurator, context)
        {
        }

        public string GetFullPath(string nodeRelativePath)
        {
            return Path.Combine(SystemManager.RootFolderPathForDocumentManager, nodeRelativePath);
        }

        public DocumentNode GetClientRootNode(string clientIdentifier)
        {
            if (string.IsNullOrEmpty(clientIdentifier))
            {
                return null;
            }

            // int.Parse throws on an identifier that is not a number.
            var clientId = int.Parse(clientIdentifier);
            // The top node is the client's node without a parent; SingleOrDefault throws if there
            // are two.
            var node = Context.DocumentNodes.SingleOrDefault(x => x.ClientFk == clientId && x.ParentNodeFk == null);
            if (node == null)
            {
                // For client "42" the new node's path is "42\" followed by the top folder name,
                // the same layout that TemplatePaths builds on.
                node = new DocumentNode
                {
                    ClientFk = clientId,
                    NodeName = SystemManager.ParentDocumentFolderName,
                    Path = clientIdentifier + "\\" + SystemManager.ParentDocumentFolderName,
                    IsSystemDefined = true
                };
                Context.DocumentNodes.Add(node);
                Save();
            }

            // Runs on every call, so a folder removed from disk is created again; CreateDirectory
            // does nothing when the folder exists.
            Directory.CreateDirectory(GetFullPath(node.Path));
            return node;
        }

        public bool CheckIfDocumentNodeHasDocuments(int documentNodeId)
        {
            // Covers the node and every node below it.
            var ids = WithSubNodes(Context, documentNodeId).Select(x => x.Id).ToList();
            return Context.Documents.Any(x => ids.Contains(x.DocumentNodeFk));
        }

        public bool CheckAndShowIfFolderContainsOrphanedFiles(string nodeRelativePath)
        {
            var folder = GetFullPath(nodeRelativePath);
            // A folder missing on disk has no orphans and shows no dialog.
            if (!Directory.Exists(folder))
            {
                return false;
            }

            var path = nodeRelativePath.ToLower();
            // Matched ignoring case; First throws when no node has the path.
            var node = Context.DocumentNodes.First(x => x.Path.ToLower() == path);
            var documentFacade = Configurator.Resolve<IDocumentFacade>();
            // Every path a stored document of the subtree may occupy, meaning its file and its
            // backup name, normalized so that differences in case do not count.
            var known = new HashSet<string>(WithSubNodes(Context, node.Id)
                .SelectMany(x => x.Documents)
                .SelectMany(x => new[] { documentFacade.GetDocumentPath(x), documentFacade.GetBackUpFilePath(x) })
                .Where(x => x != null)
                .Select(Normalized));
            // Hidden files are skipped. Each orphan is listed relative to the folder, so
            // "<folder>\sub\a.pdf" shows as "sub\a.pdf".
            var orphans = new DirectoryInfo(folder).GetFiles("*", SearchOption.AllDirectories)
                .Where(x => !x.Attributes.HasFlag(FileAttributes.Hidden) && !known.Contains(Normalized(x.FullName)))
                .Select(x => x.FullName.Substring(folder.Length + 1))
                .ToList();
            if (orphans.Any())
            {
                MessageBox.Ok.Show(ResourcesDocumentManagerModule.Files_Exits_In_Folder_Therefore_It_Cannot_be_Deleted + "\n" + string.Join("\n", orphans),
                    ResourcesDocumentManagerModule.Delete_Folder, DialogServiceIconEnum.Info, useAsync: false);
            }

            return orphans.Any();
        }

        public DocumentNode CreateNewRegularFolder(string uniqueClientIdentifier, string parentFolderFullPath, string folderName, DocumentNode parentNode, bool createFolder)
        {
            if (createFolder)
            {
                // With createFolder false, only the row is added.
                Directory.CreateDirectory(Path.Combine(parentFolderFullPath, folderName));
            }

            // parentNode must already be saved, since its Id becomes the new node's ParentNodeFk.
            var node = new DocumentNode
            {
                ClientFk = int.Parse(uniqueClientIdentifier),
                ParentNodeFk = parentNode.Id,
                Path = parentNode.Path + "\\" + folderName,
                NodeName = folderName
            };
            Context.DocumentNodes.Add(node);
            Save();
            return node;
        }

        public DocumentNode UpdateDocumentNodeName(string newName, DocumentNode documentNode, string newRelativePath, bool renameFolder)
        {
            if (renameFolder)
            {
                // The folder moves before any row changes, so a failed move leaves the database as
                // it was.
                Directory.Move(GetFullPath(documentNode.Path), GetFullPath(newRelativePath));
            }

            var nodes = WithSubNodes(Context, documentNode.Id).ToList();
            // nodes[0] is the renamed node itself, because WithSubNodes puts it first.
            nodes[0].NodeName = newName;
            Repath(nodes, newRelativePath);
            return nodes[0];
        }

        public void DeleteDocumentNode(IBureauDbContext context, int documentNodeId, bool deleteFromFile)
        {
            // Works on the given context, not the facade's own, and saves it with SaveChanges.
            var nodes = WithSubNodes(context, documentNodeId).ToList();
            var folder = GetFullPath(nodes[0].Path);
            if (deleteFromFile && Directory.Exists(folder))
            {
                // Deletes the folder together with everything in it, including the files of its
                // documents.
                Directory.Delete(folder, true);
            }

            foreach (var node in nodes)
            {
                context.DocumentNodes.Remove(node);
            }

            context.SaveChanges();
        }

        public void UpdateDocumentNodeParentNode(int documentNodeId, int newParentNodeId, string newRelativePath)
        {
            // Only the rows change here; this method does not move the folder on disk.
            var nodes = WithSubNodes(Context, documentNodeId).ToList();
            nodes[0].ParentNodeFk = newParentNodeId;
            Repath(nodes, newRelativePath);
        }

        /// <summary>
        /// Gives the first node newRelativePath, and the others, below it, paths starting with it.
        /// </summary>
        private void Repath(List<DocumentNode> nodes, string newRelativePath)
        {
            var oldPath = nodes[0].Path;
            foreach (var node in nodes)
            {
                // Moving "42\T\A" to "42\T\B\A" turns the sub-node "42\T\A\X" into "42\T\B\A" plus
                // "\X".
                node.Path = newRelativePath + node.Path.Substring(oldPath.Length);
            }

            Save();
        }

        /// <summary>
        /// The node first, then the client's nodes whose path lies below its path.
        /// </summary>
        private static IEnumerable<DocumentNode> WithSubNodes(IBureauDbContext context, int documentNodeId)
        {
            var node = context.DocumentNodes.Single(x => x.Id == documentNodeId);
            // The trailing backslash keeps the sibling "42\T\AB" out of the subtree of "42\T\A".
            var prefix = node.Path + "\\";
            // Both queries run during the call. The result is the node, followed by the client's
            // nodes below it in no set order.
            return new[] { node }.Concat(context.DocumentNodes.Where(x => x.ClientFk == node.ClientFk && x.Path.StartsWith(prefix)).ToList());
        }

        private static string Normalized(string path)
        {
            // On Windows this only lowercases; on other platforms it also turns stored backslashes
            // into the platform separator.
            return path.Replace('\\', Path.DirectorySeparatorChar).ToLowerInvariant();
        }
    }
}
