using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Entities
{
    /// <summary>
    /// A view model that works on one client.
    /// </summary>
    public interface IClientHolder
    {
        Person Client { get; set; }
    }
}
