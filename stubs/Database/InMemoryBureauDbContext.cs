// Stands in for the bureau's Entity Framework 6 database context.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Contexts.InMemory
{
    /// <summary>
    /// A context on the process's one in-memory store (InMemoryStore): what one context saves, every
    /// other context sees.
    /// </summary>
    public class InMemoryBureauDbContext : IBureauDbContext
    {
        private readonly Dictionary<Type, IPendingChanges> sets = new Dictionary<Type, IPendingChanges>();

        public IDbSet<Document> Documents => Set<Document>();
        public IDbSet<DocumentNode> DocumentNodes => Set<DocumentNode>();
        public IDbSet<Person> People => Set<Person>();
        public IDbSet<Person> Clients => Set<Person>();
        public IDbSet<Administrator> Administrators => Set<Administrator>();
        public IDbSet<Office> Offices => Set<Office>();
        public IDbSet<FolderTemplate> FolderTemplates => Set<FolderTemplate>();
        public IDbSet<DigitalSignatureCaseFile> DigitalSignatureCaseFiles => Set<DigitalSignatureCaseFile>();
        public IDbSet<Setting> Settings => Set<Setting>();

        public int SaveChanges()
        {
            var added = sets.Values.SelectMany(x => x.TakeAdded()).ToList();
            var removed = sets.Values.SelectMany(x => x.TakeRemoved()).ToList();
            return InMemoryStore.Save(added, removed);
        }

        /// <summary>
        /// Empty in this stub, so the context stays usable after disposal, unlike EF6, where a
        /// disposed context throws ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
        }

        public InMemoryDbSet<T> Set<T>() where T : class
        {
            if (!sets.TryGetValue(typeof(T), out var set))
            {
                sets[typeof(T)] = set = new InMemoryDbSet<T>();
            }

            return (InMemoryDbSet<T>) set;
        }
    }
}
