/*
 * Declares a single-method task that receives the database context, the same type the
 * alter-checkout-path dialog view model holds.
 */
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks
{
	public interface IShowCheckoutPathAlterationDialogTask
	{
		void Do(Cyvevia.Bureau.Data.Contexts.IBureauDbContext bureauDbContext);
	}
}
