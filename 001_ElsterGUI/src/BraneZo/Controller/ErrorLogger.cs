/*
 * Appends entries to one log file under the common application data folder, most of them headed by
 * a date and time line. A single shared instance is built on the first call to GetErrorLogger.
 * That constructor fixes the path and makes sure the folder exists before any write. Each log
 * method opens the file for appending, writes its lines, then flushes and closes it, so no handle
 * stays open between calls.
 */
namespace BraneZo.Controller
{
    public class ErrorLogger
    {
        private string logPath;
        /// <summary>
        /// Null until the first GetErrorLogger call, then reused by every later call.
        /// </summary>
        private static ErrorLogger logger;

        private ErrorLogger()
        {
            logPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData)
                + "\\BraneZo\\error.log";
            // The folder is missing before the first run; StreamWriter creates only the file.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(logPath));
        }

        public static ErrorLogger GetErrorLogger()
        {
            // Only the first call runs the constructor, so the path and folder setup happen once.
            if (logger == null)
                logger = new ErrorLogger();

            return logger;
        }

        public void logUnexpectedException(System.Exception e)
        {
            // Append mode: the file is created if absent; the folder is created with the logger.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(logPath, true);
            sw.WriteLine("** {0} {1}",
                                System.DateTime.Now.ToLongDateString(),
                                System.DateTime.Now.ToShortTimeString());

            sw.WriteLine("** Unerwartete Ausnahme");
            sw.WriteLine("** Fehlertext:{0}", e.Message);
            // ToString adds the exception type and stack trace to the message, so the message text
            // appears twice in the entry.
            sw.WriteLine("** Ausnahme: {0}", e.ToString());
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Same entry as the one-argument overload, with an extra hint line for moreText placed
        /// before the exception lines.
        /// </summary>
        public void logUnexpectedException( System.Exception e, string moreText )
        {
            System.IO.StreamWriter sw = new System.IO.StreamWriter(logPath, true);
            sw.WriteLine("** {0} {1}",
                                System.DateTime.Now.ToLongDateString(),
                                System.DateTime.Now.ToShortTimeString());

            sw.WriteLine("** Hinweis: {0}", moreText);
            sw.WriteLine("** Unerwartete Ausnahme");
            sw.WriteLine("** Fehlertext:{0}", e.Message);
            sw.WriteLine("** Ausnahme: {0}", e.ToString());
            sw.Flush();
            sw.Close();
        }

        public void logInfo(string text)
        {
            System.IO.StreamWriter sw = new System.IO.StreamWriter(logPath, true);

            sw.WriteLine("** {0} {1}",
                                System.DateTime.Now.ToLongDateString(),
                                System.DateTime.Now.ToShortTimeString());
            sw.WriteLine("** Info: {0}", text);
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// No date header is written, so this line reads as a continuation of the previous entry.
        /// </summary>
        public void logInfoKurz(string text)
        {
            System.IO.StreamWriter sw = new System.IO.StreamWriter(logPath, true);
            sw.WriteLine("** Info: {0}", text);
            sw.Flush();
            sw.Close();
        }
    }
}
