/*
 * Returns the documents of the clients matched by Ssn or by client number that have the given
 * extension and, unless endMonth is 0, the given operation end month.
 */
using System.Collections.Generic;
using System.Linq;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Services.Documents.Impl
{
    public class DocumentManagerFacade : IDocumentManagerFacade
    {
        public IList<Document> GetNjFilesData(IBureauDbContext context, string fileExtension, string ssn, int clientNr, int endMonth)
        {
            var clientNumber = clientNr.ToString();
            // Several clients can match, one by Ssn and another by number, and documents of all of
            // them are returned. fileExtension must equal the stored value, which keeps its dot
            // (".pdf").
            var clientIds = context.Clients.Where(x => x.Ssn == ssn || x.ClientNumber == clientNumber).Select(x => x.Id).ToList();
            return context.Documents
                .Where(x => clientIds.Contains(x.ClientFk) && x.FileExtension == fileExtension && (endMonth == 0 || x.OperationEndMonth == endMonth))
                .ToList();
        }
    }
}
