// Stand-in for DSErrorReporter.ApplicationErrorReporter (the maker's error reporting library, which no registry serves):
// the log entry goes to standard error.
using System;

namespace DSErrorReporter
{
    /// <summary>
    /// Writes the application's error log.
    /// </summary>
    public sealed class ApplicationErrorReporter
    {
        private static readonly ApplicationErrorReporter instance = new ApplicationErrorReporter();

        /// <summary>
        /// Gets the reporter.
        /// </summary>
        /// <returns>The one reporter.</returns>
        public static ApplicationErrorReporter GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Writes an entry in the log.
        /// </summary>
        /// <param name="title">The title of the entry.</param>
        /// <param name="message">The message of the entry.</param>
        public void WriteInLog(String title, String message)
        {
            Console.Error.WriteLine("{0:u} {1}: {2}", DateTime.Now, title, message);
        }
    }
}
