using System.Threading;

namespace Cyvevia.Bureau.Data.Helpers
{
    /// <summary>
    /// Tells which country the current thread's culture is for.
    /// </summary>
    public static class ThreadCurrentCulturesHelper
    {
        public static string CultureName
        {
            get { return Thread.CurrentThread.CurrentCulture.Name; }
        }

        public static bool IsSweden
        {
            get { return CultureName.EndsWith("-SE"); }
        }

        /// <summary>
        /// Both written forms of Norwegian (nb-NO, nn-NO).
        /// </summary>
        public static bool IsNorway
        {
            get { return CultureName.EndsWith("-NO"); }
        }
    }
}
