using System.Collections.Generic;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Entities;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Impl
{
    /// <summary>
    /// One node of the professional template tree: the service's item, its parent and its children.
    /// </summary>
    public class ProfessionalDocumentTreeItem
    {
        public ProfessionalTemplateTreeItem Current { get; set; }

        public ProfessionalDocumentTreeItem Parent { get; set; }

        /// <summary>
        /// Null on a node without children.
        /// </summary>
        public List<ProfessionalDocumentTreeItem> Children { get; set; }

        public bool IsFolder
        {
            get { return Current.Folder; }
        }
    }
}
