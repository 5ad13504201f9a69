using System.Threading;

namespace Cyvevia.Bureau.Base.Interfaces
{
    /// <summary>
    /// Gives the token that long-running work for the selected client watches.
    /// </summary>
    public interface ICancelable
    {
        CancellationToken CancellationToken { get; }
    }
}
