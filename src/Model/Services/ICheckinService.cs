using System.Collections.Generic;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Services
{
	/// <summary>
	/// A service that shows all files which have been checked out, and upon checkin until they are moved to their original location, 
	/// preventing users from not checking in their files, or from accidentally modifying the file in its original location.
	/// 
	/// The file is identified according to its path from the checkout directory, so it is assumed that the check in will be based upon the Identification Path, 
	/// and that the differences are in either the file's Name or its content. The file reamains only a pending check in until this is done, 
	/// otherwise the file is continued to be monitored for this possibility.
	/// Files modified in their checked in location will be replaced with those from the checked in location, and an audit report will be issued upon that event.
	/// </summary>
	internal interface ICheckinService
	{
		List<ICheckedOutDocumentVM> CheckedOutFiles { get; }

		/// <summary>
		/// Sets the file to check in for one checked-out document, by path, when that document's
		/// own file is not used.
		/// </summary>
		void SetReplacementFile(ICheckedOutDocumentVM checkedOutDocumentVM, string replacementPath);

		/// <summary>
		/// safeFails and unsafeFails hold int identifiers, while lockedFiles holds strings. Every
		/// out list is assigned on return, as C# requires.
		/// </summary>
		void PerformCheckin(out List<int> safeFails, out List<int> unsafeFails, out List<string> lockedFiles);

		/// <summary>
		/// Takes the client and administrator as ints together with the facade to use.
		/// </summary>
		void Init(int clientId, int administratorId, IDocumentDataFacade documentDataFacade);

		IDocumentDataFacade DocumentDataFacade { get; set; }
	}
}
