/*
 * Lists a person's contact persons as records of id and email. The database query loads every
 * official marked as a contact person, and the name filter then runs in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Base.Tasks.Impl
{
    public class GetContactPersonTask : IGetContactPersonTask
    {
        private readonly IBureauDbContext context;

        public GetContactPersonTask(IBureauDbContext context)
        {
            this.context = context;
        }

        public IEnumerable<SlimContactPerson> Do(Person person, string searchText)
        {
            // The search is a case-insensitive substring match under the current culture on the
            // full name, where a missing name counts as empty. Null or empty search text keeps all
            // contact persons.
            return context.People.Where(x => x.Id == person.Id)
                .SelectMany(x => x.Officials)
                .Where(x => x.IsContactPerson)
                .Select(x => x.Official)
                .ToList()
                .Where(x => string.IsNullOrEmpty(searchText) || (x.PersonFullNameWithCompanyFallback ?? string.Empty).IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) >= 0)
                .Select(x => new SlimContactPerson { PersonId = x.Id, EmailId = x.Email });
        }
    }
}
