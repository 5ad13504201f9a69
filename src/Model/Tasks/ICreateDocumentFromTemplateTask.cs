/*
 * Declares a task that works from client, user, office and custom text: one method yields field
 * name/value pairs, the other also takes template and document paths and an extended flag.
 */
using System.Collections.Generic;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks
{
	public interface ICreateDocumentFromTemplateTask
	{
		void Do(Person client, Person user, Office company, IList<string> customText, bool customExtended, string templatePath, string documentPath);
		IEnumerable<KeyValuePair<string, string>> GetFieldValues(Person client, Person user, Office company, IList<string> customText);
	}
}
