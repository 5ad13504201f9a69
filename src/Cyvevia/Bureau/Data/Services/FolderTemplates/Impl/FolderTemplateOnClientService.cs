/*
 * Gives a client's document tree the folders of its folder template. TemplatePaths turns the
 * template's folders into paths relative to the document root, sorted so that parents come first.
 * Regular folders appear once, and year folders once per fiscal year. Apply finds or creates a
 * node and a directory for each path and flags it as a template folder. The two apply methods each
 * pass one half of those paths to Apply; clearing only resets the flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyvevia.Bureau.Base.Data.DbFacades.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.Documents;

namespace Cyvevia.Bureau.Data.Services.FolderTemplates.Impl
{
    /// <summary>
    /// Applies a client's folder template (Person.FolderTemplateFk) to its folders.
    /// </summary>
    public class FolderTemplateOnClientService : BaseDataFacade, IApplyFolderTemplateOnClientService, IClearFolderTemplateFlagsOnClientService
    {
        public FolderTemplateOnClientService(ISetupConfigurator configurator, IBureauDbContext context) : base(configurator, context)
        {
        }

        public void ApplyRegularFolders(Person client)
        {
            Apply(client, TemplatePaths(client).Where(x => x.FiscalYear == null));
        }

        public void ApplyYearFolders(Person client)
        {
            // Includes each fiscal-year folder itself, whose parent is the top folder.
            Apply(client, TemplatePaths(client).Where(x => x.FiscalYear != null));
        }

        public void ClearFolderTemplateFlags(Person client)
        {
            // The nodes are loaded with ToList before their flags change, then saved in one go.
            foreach (var node in Context.DocumentNodes.Where(x => x.ClientFk == client.Id && x.IsFolderTemplate).ToList())
            {
                node.IsFolderTemplate = false;
            }

            Save();
        }

        /// <summary>
        /// The paths, relative to the document root, of the folders the client's template gives it:
        /// regular folders below the top folder, and, when the template has year folders, a folder
        /// named after each fiscal year with those below it. Parents come before their children.
        /// </summary>
        public IEnumerable<(string Path, FiscalYear FiscalYear)> TemplatePaths(Person client)
        {
            // Only the folders of the client's own template.
            var folders = Context.FolderTemplates.Where(x => x.Id == client.FolderTemplateFk).SelectMany(x => x.Folders).ToList();
            var top = client.Id + "\\" + SystemManager.ParentDocumentFolderName + "\\";
            // Regular folders, each with its full path under the top folder and no fiscal year.
            var paths = folders.Where(x => !x.IsYearFolder).Select(x => (top + PathOf(x, folders), (FiscalYear) null)).ToList();
            // Fiscal years are read only when the template has year folders.
            if (folders.Any(x => x.IsYearFolder))
            {
                foreach (var year in Context.People.Where(x => x.Id == client.Id).SelectMany(x => x.FiscalYears).ToList())
                {
                    paths.Add((top + year.Name, year));
                    paths.AddRange(folders.Where(x => x.IsYearFolder).Select(x => (top + year.Name + "\\" + PathOf(x, folders), year)));
                }
            }

            // Sorting by the number of backslashes puts parents before children. For client 42
            // with a year named Y and year folders Tax and Tax\Ret: "42\Top\Y" (2), "42\Top\Y\Tax"
            // (3), "42\Top\Y\Tax\Ret" (4). OrderBy is stable, so paths of equal depth keep their
            // order.
            return paths.OrderBy(x => x.Item1.Count(c => c == '\\'));
        }

        public void SetFolderTemplateFlag(int documentNodeId, bool isFolderTemplate)
        {
            Context.DocumentNodes.Single(x => x.Id == documentNodeId).IsFolderTemplate = isFolderTemplate;
            Save();
        }

        private void Apply(Person client, IEnumerable<(string Path, FiscalYear FiscalYear)> paths)
        {
            // Makes sure the top node and its folder exist, since the first paths hang below them.
            Configurator.Resolve<IDocumentFolderFacade>().GetClientRootNode(client.Id.ToString());
            foreach (var (path, fiscalYear) in paths)
            {
                // An existing node is reused and only flagged; its fiscal year stays as it is.
                var node = Find(client.Id, path);
                if (node == null)
                {
                    // The parent path is everything before the last backslash and the name is what
                    // follows: "42\Top\Y\Tax" has parent "42\Top\Y" and name "Tax". The parent
                    // node must exist by now, which the depth sort in TemplatePaths provides.
                    var split = path.LastIndexOf('\\');
                    node = new DocumentNode
                    {
                        ClientFk = client.Id,
                        ParentNodeFk = Find(client.Id, path.Substring(0, split)).Id,
                        Path = path,
                        NodeName = path.Substring(split + 1),
                        FiscalYearFk = fiscalYear?.Id
                    };
                    Context.DocumentNodes.Add(node);
                }

                node.IsFolderTemplate = true;
                // Also runs for existing nodes, so a folder removed from disk is created again.
                Directory.CreateDirectory(Path.Combine(SystemManager.RootFolderPathForDocumentManager, path));
                // Saved folder by folder, so that the next one finds its parent.
                Save();
            }
        }

        private DocumentNode Find(int clientId, string path)
        {
            var lowerPath = path.ToLower();
            // Compares lowercased paths, so paths that differ only in case are the same folder.
            return Context.DocumentNodes.FirstOrDefault(x => x.ClientFk == clientId && x.Path.ToLower() == lowerPath);
        }

        private static string PathOf(FolderTemplateFolder folder, List<FolderTemplateFolder> folders)
        {
            // Walks up the parent chain within the template's folder list. A folder whose parent
            // is not in the list starts the path, so Ret under Tax gives "Tax\Ret".
            var parent = folders.FirstOrDefault(x => x.Id == folder.ParentFolderFk);
            return parent == null ? folder.Name : PathOf(parent, folders) + "\\" + folder.Name;
        }
    }
}
