// Stands in for the bureau's SQL Server database behind Entity Framework 6, which can't be had here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Cyvevia.Bureau.Data.Entities.Impl;
using Newtonsoft.Json.Linq;

namespace Cyvevia.Bureau.Data.Contexts.InMemory
{
    /// <summary>
    /// The one store of the process, shared by every context: a list of entities per entity type.
    /// Its first content is read from the JSON file named by the app setting "DataFile" (relative to
    /// the program's folder): an object with one array per entity class name, e.g.
    /// { "Person": [ { "Id": 1, ... } ], "DocumentNode": [ ... ] }.
    /// </summary>
    public static class InMemoryStore
    {
        /// <summary>
        /// The relations kept in step on save: each foreign key with its navigation and the
        /// principal's collection of dependents (either may be missing).
        /// </summary>
        private static readonly Link[] Links =
        {
            new Link(typeof(Document), nameof(Document.DocumentNodeFk), typeof(DocumentNode), nameof(Document.DocumentNode), nameof(DocumentNode.Documents)),
            new Link(typeof(Document), nameof(Document.CheckedOutByFk), typeof(Administrator), nameof(Document.AdminCheckedOutBy), nameof(Administrator.CheckedOutDocuments)),
            new Link(typeof(DocumentNode), nameof(DocumentNode.ClientFk), typeof(Person), null, nameof(Person.DocumentNodes)),
            new Link(typeof(DocumentNode), nameof(DocumentNode.FiscalYearFk), typeof(FiscalYear), nameof(DocumentNode.FiscalYear), null),
            new Link(typeof(FiscalYear), nameof(FiscalYear.ClientFk), typeof(Person), null, nameof(Person.FiscalYears)),
            new Link(typeof(Person), nameof(Person.OfficeFk), typeof(Office), nameof(Person.Office), null),
            new Link(typeof(Person), nameof(Person.AdministratorFk), typeof(Administrator), nameof(Person.Administrator), null),
            new Link(typeof(Person), nameof(Person.ManagerFk), typeof(Administrator), nameof(Person.Manager), null),
            new Link(typeof(Person), nameof(Person.ParentClientFk), typeof(Person), nameof(Person.ParentClient), null),
            new Link(typeof(Person), nameof(Person.AccountingClassFk), typeof(AccountingClass), nameof(Person.AccountingClass), null),
            new Link(typeof(Person), nameof(Person.AccountingTypeFk), typeof(AccountingType), nameof(Person.AccountingType), null),
            new Link(typeof(Person), nameof(Person.CategoryTypeFk), typeof(CategoryType), nameof(Person.CategoryType), null),
            new Link(typeof(Person), nameof(Person.PersonTypeFk), typeof(PersonType), nameof(Person.PersonType), null),
            new Link(typeof(Person), nameof(Person.FiscalYearTypeFk), typeof(FiscalYearType), nameof(Person.FiscalYearType), null),
            new Link(typeof(Person), nameof(Person.AuditorTypeFk), typeof(AuditorType), nameof(Person.AuditorTypes), null),
            new Link(typeof(Address), nameof(Address.PersonFk), typeof(Person), null, nameof(Person.Addresses)),
            new Link(typeof(CustomField), nameof(CustomField.PersonFk), typeof(Person), null, nameof(Person.CustomFields)),
            new Link(typeof(CustomField), nameof(CustomField.CustomFieldDefinitionFk), typeof(CustomFieldDefinition), nameof(CustomField.CustomFieldDefinition), null),
            new Link(typeof(PersonOfficial), nameof(PersonOfficial.PersonFk), typeof(Person), null, nameof(Person.Officials)),
            new Link(typeof(PersonOfficial), nameof(PersonOfficial.OfficialFk), typeof(Person), nameof(PersonOfficial.Official), null),
            new Link(typeof(Office), nameof(Office.BureauInformationFk), typeof(BureauInformation), nameof(Office.BureauInformation), null),
            new Link(typeof(FolderTemplateFolder), nameof(FolderTemplateFolder.FolderTemplateFk), typeof(FolderTemplate), null, nameof(FolderTemplate.Folders)),
            new Link(typeof(DigitalSignatureDocument), nameof(DigitalSignatureDocument.DocumentFk), typeof(Document), null, nameof(Document.DigitalSignatureDocuments)),
            new Link(typeof(DigitalSignatureDocument), nameof(DigitalSignatureDocument.SignedDocumentFk), typeof(Document), null, nameof(Document.DigitalSignatureDocument1)),
            new Link(typeof(DigitalSignatureDocument), nameof(DigitalSignatureDocument.CaseFileFk), typeof(DigitalSignatureCaseFile), nameof(DigitalSignatureDocument.DigitalSignatureCaseFile), null),
            new Link(typeof(Documents_Communications), nameof(Documents_Communications.DocumentFk), typeof(Document), null, nameof(Document.Documents_Communications)),
            new Link(typeof(ClientAgreement), nameof(ClientAgreement.DocumentFk), typeof(Document), null, nameof(Document.ClientAgreement)),
        };

        private static readonly object Sync = new object();
        /// <summary>
        /// Entities are held by reference and never written to disk, unlike a database. A changed
        /// property shows in every context before SaveChanges, and all data ends with the process.
        /// </summary>
        private static readonly Dictionary<Type, IList> Sets = new Dictionary<Type, IList>();

        // Key and navigation of each dependent as the last save left them, to tell which one changed.
        private static readonly Dictionary<(object, Link), (object Fk, object Nav)> Saved = new Dictionary<(object, Link), (object, object)>();

        static InMemoryStore()
        {
            var file = ConfigurationManager.AppSettings["DataFile"];
            if (!string.IsNullOrEmpty(file))
            {
                Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file));
            }
        }

        /// <summary>
        /// The stored entities of one type. The list object stays the same for the whole process.
        /// </summary>
        public static List<T> Set<T>()
        {
            return (List<T>) Set(typeof(T));
        }

        /// <summary>
        /// Empties the store.
        /// </summary>
        public static void Reset()
        {
            lock (Sync)
            {
                foreach (var list in Sets.Values)
                {
                    list.Clear();
                }

                Saved.Clear();
            }
        }

        /// <summary>
        /// Stores the added entities and the entities their navigations reach, drops the removed ones,
        /// gives new entities ids, then sets keys, navigations and collections. Returns the number of
        /// entities added and removed.
        /// </summary>
        public static int Save(IEnumerable<object> added, IEnumerable<object> removed)
        {
            // No transaction: if a step throws, the removals and additions already made stay
            // applied, unlike EF6 SaveChanges, which rolls its transaction back.
            lock (Sync)
            {
                var count = 0;
                var removedList = removed.ToList();
                foreach (var entity in removedList)
                {
                    Set(entity.GetType()).Remove(entity);
                    foreach (var link in Links)
                    {
                        Saved.Remove((entity, link));
                    }

                    count++;
                }

                foreach (var entity in added)
                {
                    count += Store(entity);
                }

                Connect(removedList);
                return count;
            }
        }

        /// <summary>
        /// Stores an entity that already has its id, in place of a stored one with the same id.
        /// </summary>
        public static void Attach(object entity)
        {
            lock (Sync)
            {
                var list = Set(entity.GetType());
                if (!list.Contains(entity))
                {
                    var id = IdOf(entity);
                    list.Remove(list.Cast<object>().FirstOrDefault(x => IdOf(x) == id));
                    list.Add(entity);
                    Connect(new List<object>());
                }
            }
        }

        private static void Load(string path)
        {
            var data = JObject.Parse(File.ReadAllText(path));
            foreach (var property in data.Properties())
            {
                var type = typeof(Document).Assembly.GetType(typeof(Document).Namespace + "." + property.Name, true);
                foreach (var entity in (IList) property.Value.ToObject(typeof(List<>).MakeGenericType(type)))
                {
                    Set(type).Add(entity);
                }
            }

            Connect(new List<object>());
        }

        private static IList Set(Type type)
        {
            lock (Sync)
            {
                if (!Sets.TryGetValue(type, out var list))
                {
                    Sets[type] = list = (IList) Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
                }

                return list;
            }
        }

        private static int Store(object entity)
        {
            var list = Set(entity.GetType());
            if (list.Contains(entity))
            {
                return 0;
            }

            list.Add(entity);
            return 1;
        }

        private static int IdOf(object entity)
        {
            return (int) entity.GetType().GetProperty("Id").GetValue(entity);
        }

        private static void Connect(List<object> removed)
        {
            // Principals reached only through a navigation are stored too, as EF adds a whole graph;
            // the ones just removed stay removed.
            foreach (var link in Links.Where(x => x.Navigation != null))
            {
                foreach (var dependent in Set(link.Dependent).Cast<object>().ToList())
                {
                    var principal = link.Navigation.GetValue(dependent);
                    if (principal != null && !removed.Contains(principal))
                    {
                        Store(principal);
                    }
                }
            }

            foreach (var list in Sets.Values)
            {
                var next = list.Cast<object>().Select(IdOf).DefaultIfEmpty(0).Max() + 1;
                foreach (var entity in list.Cast<object>().Where(x => IdOf(x) == 0))
                {
                    entity.GetType().GetProperty("Id").SetValue(entity, next++);
                }
            }

            foreach (var link in Links)
            {
                var principals = Set(link.Principal).Cast<object>().ToDictionary(IdOf);
                foreach (var dependent in Set(link.Dependent))
                {
                    link.Align(dependent, principals);
                }

                if (link.Collection != null)
                {
                    var dependents = Set(link.Dependent).Cast<object>().ToLookup(x => link.Key.GetValue(x));
                    foreach (var principal in principals.Values)
                    {
                        link.Fill(principal, dependents[IdOf(principal)]);
                    }
                }
            }
        }

        private class Link
        {
            public Link(Type dependent, string key, Type principal, string navigation, string collection)
            {
                Dependent = dependent;
                Principal = principal;
                Key = dependent.GetProperty(key);
                Navigation = navigation == null ? null : dependent.GetProperty(navigation);
                Collection = collection == null ? null : principal.GetProperty(collection);
            }

            public Type Dependent { get; }
            public Type Principal { get; }
            public PropertyInfo Key { get; }
            public PropertyInfo Navigation { get; }
            public PropertyInfo Collection { get; }

            /// <summary>
            /// A key changed since the last save, or a missing navigation, sets the navigation from
            /// the key; otherwise a navigation set or changed sets the key.
            /// </summary>
            public void Align(object dependent, Dictionary<int, object> principals)
            {
                if (Navigation == null)
                {
                    return;
                }

                var key = Key.GetValue(dependent);
                var navigation = Navigation.GetValue(dependent);
                var keyWins = Saved.TryGetValue((dependent, this), out var saved)
                    ? !Equals(key, saved.Fk) || ReferenceEquals(navigation, saved.Nav)
                    : navigation == null;
                if (keyWins)
                {
                    principals.TryGetValue(key as int? ?? 0, out navigation);
                    Navigation.SetValue(dependent, navigation);
                }
                else if (navigation != null || Key.PropertyType != typeof(int))
                {
                    key = navigation == null ? (object) null : IdOf(navigation);
                    Key.SetValue(dependent, key);
                }

                Saved[(dependent, this)] = (key, navigation);
            }

            /// <summary>
            /// Makes the principal's collection hold exactly the given dependents.
            /// </summary>
            public void Fill(object principal, IEnumerable<object> dependents)
            {
                var collectionType = typeof(ICollection<>).MakeGenericType(Dependent);
                var collection = Collection.GetValue(principal);
                if (collection == null)
                {
                    collection = Activator.CreateInstance(typeof(HashSet<>).MakeGenericType(Dependent));
                    Collection.SetValue(principal, collection);
                }

                collectionType.GetMethod("Clear").Invoke(collection, null);
                foreach (var dependent in dependents)
                {
                    collectionType.GetMethod("Add").Invoke(collection, new[] { dependent });
                }
            }
        }
    }
}
