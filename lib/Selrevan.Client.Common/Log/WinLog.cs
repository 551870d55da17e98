/*
 * One lock serialises the appends across threads in this process, so lines from concurrent callers
 * are written whole and one after another.
 */
using System;
using System.IO;
using System.Text;

namespace Selrevan.Client.Common.Log
{
    /// <summary>
    /// Appends time-stamped error lines to Log\error.log beside the program; never throws.
    /// </summary>
    public static class WinLog
    {
        private static readonly object syncRoot = new object();

        public static void WriteError(string message)
        {
            try
            {
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                // The time is local with milliseconds, and each line ends in the platform newline.
                string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}{2}", DateTime.Now, message, Environment.NewLine);
                lock (syncRoot)
                {
                    // Creating the folder on every write also covers a Log folder deleted while
                    // the program runs.
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, "error.log"), line, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
