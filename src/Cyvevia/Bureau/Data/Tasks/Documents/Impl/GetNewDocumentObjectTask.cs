/*
 * Builds an unsaved Document for a file; the caller adds and saves it. The extension is taken from
 * the file name with its dot ("a.pdf" gives ".pdf"), and CreatedOn and UpdatedOn share one
 * timestamp.
 */
using System;
using System.IO;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Tasks.Documents.Impl
{
    public class GetNewDocumentObjectTask : IGetNewDocumentObjectTask
    {
        public Document Do(string fileName, int documentNodeFk, int adminId, string description, int? operationEndMonth, int clientId)
        {
            var now = DateTime.Now;
            return new Document
            {
                FileName = fileName,
                FileExtension = Path.GetExtension(fileName),
                DocumentNodeFk = documentNodeFk,
                ClientFk = clientId,
                Description = description,
                OperationEndMonth = operationEndMonth,
                CreatedBy = adminId,
                CreatedOn = now,
                UpdatedOn = now
            };
        }
    }
}
