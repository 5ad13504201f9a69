using System.Runtime.CompilerServices;

// The tests register the module's internal classes the way UnityForDocumentManager does.
[assembly: InternalsVisibleTo("DocumentManagerModule.Tests")]
