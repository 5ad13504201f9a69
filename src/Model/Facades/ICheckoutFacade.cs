using System.Collections.Generic;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Facades
{
	/// <summary>
	/// Interface for a Facade that is doing documents checkout/checkin, client folder creation and documents copy.
	/// </summary>
	internal interface ICheckoutFacade
	{
		#region Setting of new ckeckout path

		/// <summary>
		/// The checkout path is kept per administrator and read or written through the context the
		/// caller passes in.
		/// </summary>
		void SetNewCheckoutPath(int adminId, string path, IBureauDbContext context);

		void SetDefaultAsNewCheckoutPath(int adminId, IBureauDbContext context);

		string GetCurrentCheckoutPath(int adminId, IBureauDbContext context);

		string GetDefaultPath();

		#endregion

		#region Checkout/Checkin

		IDocumentDataFacade DocumentDataFacade { get; set; }

		/// <summary>
		/// Single-document operations return one result. The batch methods below report their
		/// outcomes through out lists named after the same cases.
		/// </summary>
		CheckoutFacadeResultEnum CheckoutFile(int documentId);

		CheckoutFacadeResultEnum CheckinFile(int documentId, string alternatePath = null);

		CheckoutFacadeResultEnum UndoFileCheckout(int documentId);

		List<string> GetExternalFoldersForClient(int clientId);

		bool CreateExternalClientFolder(Person client);

		/// <summary>
		/// Each key maps to a HashSet, so the same string appears at most once under a key.
		/// </summary>
		Dictionary<string, HashSet<string>> GetExternalFilesForClient(int clientId);

		/// <summary>
		/// currCheckPath is optional and defaults to null.
		/// </summary>
		string GetCurrentClientFolderPath(int clientId, string currCheckPath = null);

		string GetFileHash(string externalFilePath);

		/// <summary>
		/// This is a part of transaction! Make sure you use connection from the outside, and dbase disposal from the outside too!
		/// </summary>
		void CheckinFiles(Dictionary<int, string> toCheckin,
						  out List<int> safeFails, out List<int> unsafeFails, out List<string> filesLocked);

		/// <summary>
		/// This is a part of transaction! Make sure you use connection from the outside, and dbase disposal from the outside too!
		/// </summary>
		void CheckoutFiles(List<int> documentsPendingCheckout, out List<int> safeFails, out List<int> nonSafeFails, out List<int> filesLocked);

		/// <summary>
		/// This is a part of transaction! Make sure you use connection from the outside, and dbase disposal from the outside too!
		/// </summary>
		void CheckoutFiles(List<int> documentsPendingCheckout, Person client, out List<int> safeFails, out List<int> nonSafeFails, out List<int> filesLocked);

		#endregion
	}
}
