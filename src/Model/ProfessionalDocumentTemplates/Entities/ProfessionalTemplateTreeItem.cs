/*
 * Describes one professional template or folder as the link service returns it. Items form a tree
 * because each item's ParentFolder holds another item's Id.
 */
using System;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Entities
{
    public class ProfessionalTemplateTreeItem
    {
        public virtual Guid Id { get; set; }

        public virtual DateTime UploadedDate { get; set; }

        public virtual DateTime UpdatedDate { get; set; }

        public virtual DateTime ExpiredDate { get; set; }

        public virtual string FileName { get; set; }

        public virtual string FilePath { get; set; }

        /// <summary>
        /// SaveTemplate appends this directly to FileName with no separator, so it must carry its
        /// own leading dot.
        /// </summary>
        public virtual string Extension { get; set; }

        public virtual string Description { get; set; }

        /// <summary>
        /// SaveTemplate rejects items with this flag set, so only non-folder items can be
        /// downloaded.
        /// </summary>
        public virtual bool Folder { get; set; }

        /// <summary>
        /// Guid.Empty marks a root; GetTree drops any item whose parent Id is not in the same list.
        /// </summary>
        public virtual Guid ParentFolder { get; set; }

        public virtual AuditPlanTypeEnum Type { get; set; }
    }
}
