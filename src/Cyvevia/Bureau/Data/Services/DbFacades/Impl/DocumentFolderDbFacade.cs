/*
 * Looks up document nodes on the facade's own Context, either by client and path, ignoring case,
 * or by id.
 */
using System.Linq;
using Cyvevia.Bureau.Base.Data.DbFacades.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Services.DbFacades.Impl
{
    public class DocumentFolderDbFacade : BaseDataFacade, IDocumentFolderDbFacade
    {
        public DocumentFolderDbFacade(ISetupConfigurator configurator, IBureauDbContext context) : base(configurator, context)
        {
        }

        public DocumentNode GetDocumentNode(int clientId, string relativePath)
        {
            // A null relativePath throws here. Both sides are lowered, so "12\Archive" matches a
            // stored "12\archive"; if several rows match, FirstOrDefault returns the first.
            var path = relativePath.ToLower();
            return Context.DocumentNodes.FirstOrDefault(x => x.ClientFk == clientId && x.Path.ToLower() == path);
        }

        public DocumentNode GetDocumentNodeById(int id)
        {
            // Returns null for an unknown id.
            return Context.DocumentNodes.SingleOrDefault(x => x.Id == id);
        }
    }
}
