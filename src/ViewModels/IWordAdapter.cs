/*
 * Abstracts two Word operations on a document path: putting the given values into named fields,
 * and starting Word with that file.
 */
using System.Collections.Generic;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
    public interface IWordAdapter
    {
        void ReplaceFieldsWithActualContent(string wordDocumentFilePath, IEnumerable<KeyValuePair<string, string>> fieldsWithValues);
        void StartWord(string wordDocumentFilePath);
    }
}
