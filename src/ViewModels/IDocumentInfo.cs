/*
 * Declares a document with a settable path and a read-only name.
 */
namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
	public interface IDocumentInfo
	{
		string Path { get; set; }
		string Name { get; }
	}
}
