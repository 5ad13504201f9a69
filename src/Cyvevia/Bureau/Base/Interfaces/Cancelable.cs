using System.Threading;

namespace Cyvevia.Bureau.Base.Interfaces
{
    public class Cancelable : ICancelable
    {
        private readonly CancellationTokenSource source = new CancellationTokenSource();

        public CancellationToken CancellationToken => source.Token;
    }
}
