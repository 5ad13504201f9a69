/*
 * Declares an asynchronous contract that loads all professional template tree items and opens a
 * stream for a given file path.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Entities;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates
{
	public interface IProfessionalLinkFacade
	{
		Task<List<ProfessionalTemplateTreeItem>> GetAllProfLinks();
        Task<Stream> GetFileStream(string filePath);
	}
}
