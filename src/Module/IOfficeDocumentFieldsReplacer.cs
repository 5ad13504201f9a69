/*
 * Declares a helper that replaces fields in a document file from name/value pairs, reporting
 * success, and opens a file by path.
 */
using System.Collections.Generic;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Module
{
	public interface IOfficeDocumentFieldsReplacer
	{
		bool ReplaceFields(string documentFilePath, bool extended, IEnumerable<KeyValuePair<string, string>> fieldsWithValues);
		void OpenDocument(string filePath);
	}
}
