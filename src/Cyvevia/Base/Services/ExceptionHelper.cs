using System;
using System.Text;

namespace Cyvevia.Base.Services
{
    /// <summary>
    /// Writes an exception with all its inner exceptions for logs.
    /// </summary>
    public static class ExceptionHelper
    {
        /// <summary>
        /// The messages of the exception and its inner exceptions, one a line.
        /// </summary>
        public static string ShowAllExceptionMessages(Exception ex)
        {
            var text = new StringBuilder();
            for (var e = ex; e != null; e = e.InnerException)
                text.AppendLine(e.Message);
            return text.ToString();
        }

        /// <summary>
        /// Type, message and stack trace of the exception and each inner exception.
        /// </summary>
        public static string GetExceptionInformation(Exception ex)
        {
            var text = new StringBuilder();
            for (var e = ex; e != null; e = e.InnerException)
                text.AppendLine(e.GetType().FullName + ": " + e.Message).AppendLine(e.StackTrace);
            return text.ToString();
        }
    }
}
