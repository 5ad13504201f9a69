using System;
using System.Data.Entity;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Contexts
{
    /// <summary>
    /// The bureau's database. Clients are the People that are clients of the bureau.
    /// </summary>
    public interface IBureauDbContext : IDisposable
    {
        IDbSet<Document> Documents { get; }
        IDbSet<DocumentNode> DocumentNodes { get; }
        IDbSet<Person> People { get; }
        IDbSet<Person> Clients { get; }
        IDbSet<Administrator> Administrators { get; }
        IDbSet<Office> Offices { get; }
        IDbSet<FolderTemplate> FolderTemplates { get; }
        IDbSet<DigitalSignatureCaseFile> DigitalSignatureCaseFiles { get; }
        IDbSet<Setting> Settings { get; }

        int SaveChanges();
    }
}
