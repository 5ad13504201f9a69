/*
 * Checks that the field replacer leaves a file type it does not handle untouched and reports that
 * it did not replace anything.
 */
using System.Collections.Generic;
using System.IO;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Module;
using Unity;
using Xunit;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Tests.Module
{
    public class OfficeDocumentFieldsReplacerTests
    {
        [Fact]
        public void ReportsAnotherTypeAsNotReplaced()
        {
            var container = TestSetup.Start();
            var document = Path.Combine(SystemManager.RootFolderPathForDocumentManager, "Letter.rtf");
            File.WriteAllText(document, "Dear {{Client.Name}}");

            // An .rtf file is not among the replaced types, so the call returns false and the
            // text, placeholder included, stays as written.
            var replaced = container.Resolve<IOfficeDocumentFieldsReplacer>().ReplaceFields(document, true, new[] { new KeyValuePair<string, string>("{{Client.Name}}", "Acme AB") });

            Assert.False(replaced);
            Assert.Equal("Dear {{Client.Name}}", File.ReadAllText(document));
        }
    }
}
