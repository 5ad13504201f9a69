/*
 * Declares a query that answers true or false for one document node.
 */
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks
{
    public interface IDocumentNodeHasCheckedOutContentTask
    {
        bool Get(DocumentNode documentNode);
    }
}
