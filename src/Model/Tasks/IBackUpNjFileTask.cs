/*
 * Declares a single-method task that acts on one file path.
 */
namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks
{
	public interface IBackUpNjFileTask
	{
		void Do(string filePath);
	}
}
