/*
 * Declares a boolean-returning task over a file path, its document and its document node.
 */
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks
{
	public interface IDeleteFileTask
	{
        bool Do(string filePath, Document value, DocumentNode documentNode);
	}
}
