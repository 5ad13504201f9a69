/*
 * A document row plus four bound display properties. The stored columns and navigation links are
 * plain auto-properties. The display values live in private fields, and their setters notify
 * listeners through OnPropertyChanged. The navigation collections start as empty HashSets, so a
 * new Document can take links before it is saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// A document of a client's archive: a file in the folder of its DocumentNode. The last four
    /// properties are not stored; the document list fills them and binds to them, so they raise
    /// PropertyChanged.
    /// </summary>
    public class Document : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the four notifying properties; nothing else writes them, so every
        /// change goes through a setter and raises the event.
        /// </summary>
        private bool isLoading;
        private string checkedOutBy;
        private DateTime lastModifiedOn;
        private DateTime physicalFileCreatedOn;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Id { get; set; }
        public int DocumentNodeFk { get; set; }
        public DocumentNode DocumentNode { get; set; }
        public int ClientFk { get; set; }
        public string FileName { get; set; }
        public string FileExtension { get; set; }
        public string Description { get; set; }
        public int? OperationEndMonth { get; set; }
        public bool IsCheckedOut { get; set; }
        /// <summary>
        /// Nullable: it holds a value only while the document is checked out, and
        /// DocumentDbFacade.GetCheckoutedDocuments matches on it together with IsCheckedOut.
        /// </summary>
        public int? CheckedOutByFk { get; set; }
        public Administrator AdminCheckedOutBy { get; set; }
        public string CheckedOutCheckSum { get; set; }
        public DateTime CreatedOn { get; set; }
        public int CreatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? UpdatedBy { get; set; }
        /// <summary>
        /// Each collection is created empty here, so Include or Add can fill it without a null
        /// check.
        /// </summary>
        public ICollection<Documents_Communications> Documents_Communications { get; set; } = new HashSet<Documents_Communications>();
        public ICollection<ClientAgreement> ClientAgreement { get; set; } = new HashSet<ClientAgreement>();
        public ICollection<DigitalSignatureDocument> DigitalSignatureDocuments { get; set; } = new HashSet<DigitalSignatureDocument>();
        public ICollection<DigitalSignatureDocument> DigitalSignatureDocument1 { get; set; } = new HashSet<DigitalSignatureDocument>();

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged,
        /// so a bound list refreshes each time the loader sets it.
        /// </summary>
        public bool IsLoading
        {
            get { return isLoading; }
            set { isLoading = value; OnPropertyChanged(nameof(IsLoading)); }
        }

        public string CheckedOutBy
        {
            get { return checkedOutBy; }
            set { checkedOutBy = value; OnPropertyChanged(nameof(CheckedOutBy)); }
        }

        public DateTime LastModifiedOn
        {
            get { return lastModifiedOn; }
            set { lastModifiedOn = value; OnPropertyChanged(nameof(LastModifiedOn)); }
        }

        public DateTime PhysicalFileCreatedOn
        {
            get { return physicalFileCreatedOn; }
            set { physicalFileCreatedOn = value; OnPropertyChanged(nameof(PhysicalFileCreatedOn)); }
        }

        /// <summary>
        /// If no handler is subscribed, the null-conditional call does nothing, so setting these
        /// properties on a document nobody displays is harmless.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
