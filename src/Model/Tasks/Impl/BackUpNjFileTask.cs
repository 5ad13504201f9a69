/*
 * Copies a file next to itself as a backup whose extension is derived from the original. The dot
 * is removed, the last character is dropped, and ".~" is added in front. A file with no extension
 * is not copied. Any failure is rethrown wrapped in a new Exception that keeps the message and the
 * original as inner exception.
 */
using System;
using System.IO;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Services;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;


namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks.Impl
{
    public class BackUpNjFileTask : IBackUpNjFileTask
    {
        private ISetupConfigurator configurator;
        private INjFileService njFileService;

        public BackUpNjFileTask(ISetupConfigurator configurator)
        {
            this.configurator = configurator;
            njFileService = configurator.Resolve<INjFileService>();
        }



        public void Do(string filePath)
        {
            try
            {
                var extension = Path.GetExtension(filePath);
                if (!String.IsNullOrEmpty(extension))
                {
                    // Example: "report.abc" gives "abc", then "ab", so the backup is "report.~ab"
                    // in the same folder; a one-letter extension leaves just ".~".
                    extension = extension.Replace(".", String.Empty).Trim();

                    extension = extension.Substring(0, extension.Length - 1);

                    var extensionForBackUpFile = ".~" + extension;

                    var paths = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + extensionForBackUpFile);
                    // The overwrite flag is true, so an existing backup with the same name is
                    // replaced.
                    File.Copy(filePath, paths, true);
                }

            }catch(Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
         
        }
    }
}
