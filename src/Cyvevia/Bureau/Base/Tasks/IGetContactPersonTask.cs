using System.Collections.Generic;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Base.Tasks
{
    public interface IGetContactPersonTask
    {
        /// <summary>
        /// The person's contact persons whose name contains searchText (all for an empty text).
        /// </summary>
        IEnumerable<SlimContactPerson> Do(Person person, string searchText);
    }
}
