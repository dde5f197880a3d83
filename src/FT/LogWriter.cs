/*
 * Appends one timestamped line per call to a log file named by category and day, inside the folder
 * from the LogPath app setting, resolved under the application's base folder; the shorter overload
 * uses the General category.
 */
using System;
using System.Configuration;
using System.IO;

namespace FT.iNetNet
{
    public static class LogWriter
    {
        private static readonly object objLock = new object();

        public static void WriteLog(string strPage, string strMethod, string strMessage)
        {
            WriteLog(strPage, strMethod, strMessage, "General");
        }

        public static void WriteLog(string strPage, string strMethod, string strMessage, string strCategory)
        {
            DateTime dtmNow = DateTime.Now;
            string strFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["LogPath"]);
            // The lock serialises folder creation and appends across threads of this process, so
            // lines from concurrent callers are not interleaved.
            lock (objLock)
            {
                Directory.CreateDirectory(strFolder);
                File.AppendAllText(Path.Combine(strFolder, strCategory + "_" + dtmNow.ToString("yyyyMMdd") + ".log"),
                    dtmNow.ToString("HH:mm:ss.fff") + " " + strPage + " " + strMethod + ": " + strMessage + Environment.NewLine);
            }
        }
    }
}
