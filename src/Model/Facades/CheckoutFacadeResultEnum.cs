/*
 * Lists the four outcomes that the checkout, checkin and undo-checkout calls return.
 */
namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Facades
{
	internal enum CheckoutFacadeResultEnum
	{
		Ok,
		SafeFailure,
		UnsafeFailure,
		FileIsLocked
	}
}
