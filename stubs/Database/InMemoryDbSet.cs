// Stands in for Entity Framework 6's DbSet<T> over the bureau's database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace Cyvevia.Bureau.Data.Contexts.InMemory
{
    /// <summary>
    /// One entity set of a context: queries read the store; additions and removals wait for the
    /// context's SaveChanges.
    /// </summary>
    public class InMemoryDbSet<T> : IDbSet<T>, IPendingChanges where T : class
    {
        private readonly IQueryable<T> query = InMemoryStore.Set<T>().AsQueryable();

        private readonly List<T> added = new List<T>();

        private readonly List<T> removed = new List<T>();

        /// <summary>
        /// Builds a new collection on each read, so changes to it are lost, unlike EF6, whose Local
        /// is one live collection tracked by the context.
        /// </summary>
        public ObservableCollection<T> Local
        {
            get { return new ObservableCollection<T>(InMemoryStore.Set<T>().Concat(added).Except(removed)); }
        }

        public Expression Expression => query.Expression;

        public Type ElementType => query.ElementType;

        public IQueryProvider Provider => query.Provider;

        public T Find(params object[] keyValues)
        {
            var id = Convert.ToInt32(keyValues[0]);
            return Local.FirstOrDefault(x => (int) typeof(T).GetProperty("Id").GetValue(x) == id);
        }

        public T Add(T entity)
        {
            if (!removed.Remove(entity))
            {
                added.Add(entity);
            }

            return entity;
        }

        public T Remove(T entity)
        {
            if (!added.Remove(entity))
            {
                removed.Add(entity);
            }

            return entity;
        }

        public T Attach(T entity)
        {
            // Writes into the shared store at once, replacing any entity with the same Id; EF6
            // only tracks it in this context.
            InMemoryStore.Attach(entity);
            return entity;
        }

        public T Create()
        {
            return Activator.CreateInstance<T>();
        }

        public TDerivedEntity Create<TDerivedEntity>() where TDerivedEntity : class, T
        {
            return Activator.CreateInstance<TDerivedEntity>();
        }

        IEnumerable<object> IPendingChanges.TakeAdded()
        {
            return Take(added);
        }

        IEnumerable<object> IPendingChanges.TakeRemoved()
        {
            return Take(removed);
        }

        private static IEnumerable<object> Take(List<T> list)
        {
            var taken = list.ToList();
            list.Clear();
            return taken;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return query.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The additions and removals a set holds until its context saves.
    /// </summary>
    internal interface IPendingChanges
    {
        IEnumerable<object> TakeAdded();

        IEnumerable<object> TakeRemoved();
    }
}
