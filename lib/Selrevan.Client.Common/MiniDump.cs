using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Infrastructure
{
    /// <summary>
    /// Writes a minidump of the current process with dbghelp!MiniDumpWriteDump.
    /// </summary>
    public static class MiniDump
    {
        /// <summary>
        /// MINIDUMP_TYPE flags (only the one the program passes).
        /// </summary>
        [Flags]
        public enum Option : uint
        {
            Normal = 0x0000
        }

        [DllImport("dbghelp.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool MiniDumpWriteDump(IntPtr hProcess, uint processId, SafeFileHandle hFile, uint dumpType, IntPtr exceptionParam, IntPtr userStreamParam, IntPtr callbackParam);

        /// <summary>
        /// Writes the dump to path; false (and no file left) when it cannot be written, e.g. without dbghelp.
        /// </summary>
        public static bool TryDump(string path, Option option)
        {
            bool written = false;
            try
            {
                using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    Process process = Process.GetCurrentProcess();
                    written = MiniDumpWriteDump(process.Handle, (uint)process.Id, stream.SafeFileHandle, (uint)option, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                }
            }
            catch (Exception)
            {
                written = false;
            }
            if (!written)
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception)
                {
                }
            }
            return written;
        }
    }
}
