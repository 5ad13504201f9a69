using System;

namespace Cyvevia.Bureau.Base.Services.Outlook.Model
{
    /// <summary>
    /// An Outlook mail kept referenced while Outlook shows it. WrapperExecuted tells the holder, as sender,
    /// that the mail is done with and the wrapper can be let go.
    /// </summary>
    public class WrappedOutllookMailItem
    {
        public event Action<object> WrapperExecuted;
    }
}
