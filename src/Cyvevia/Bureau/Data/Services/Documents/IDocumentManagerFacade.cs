using System.Collections.Generic;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Services.Documents
{
    public interface IDocumentManagerFacade
    {
        /// <summary>
        /// The documents with this extension of the client with this social security number or
        /// client number; with an end month other than 0, only those of that operation end month.
        /// </summary>
        IList<Document> GetNjFilesData(IBureauDbContext context, string fileExtension, string ssn, int clientNr, int endMonth);
    }
}
