/*
 * Declares an asynchronous service that builds a list of professional document tree items and
 * saves a template item against a document node, returning a pair of strings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Entities;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates
{
	public interface IProfessionalDocumentTreeService
	{
		Task<List<ProfessionalDocumentTreeItem>> GetTree();
		Task<System.Tuple<string, string>> SaveTemplate(
			ProfessionalTemplateTreeItem template,
			DocumentNode documentNode);
	}
}
