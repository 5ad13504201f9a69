namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Module
{
	/// <summary>
	/// Use as <b>the only</b> way to fetch any info from <see cref="Cyvevia.Bureau.Base.Services.ApplicationServices.ApplicationServices"/> class.
	/// </summary>
	public interface IDocumentManagerModuleAppServicesProxy
	{
		int LoggedInUserId { get; }
		/// <summary>
		/// Can be null, so handle that case. LoggedInUserId is a plain int and always has a value.
		/// </summary>
		int? ActiveAdministratorId { get; }
		bool CheckAuthorization(string key);
	}
}
