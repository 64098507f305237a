/*
 * Runs regsvr32 silently to register or unregister an ActiveX file and reports success as a zero
 * exit code. A missing target file or a missing regsvr32 yields false, and then no process is
 * started.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace UpdaterLib.Interop
{
    /// <summary>(Un)registers ActiveX files with regsvr32; does nothing where the file or regsvr32 is missing.</summary>
    public static class RegisterUtil
    {
        public static string RegSvr32Path = Path.Combine(Environment.SystemDirectory, "regsvr32.exe");

        public static bool RegisterActiveX(string path)
        {
            // The path is quoted so that folders with spaces reach regsvr32 as one argument.
            return RegSvr32(string.Format("/s \"{0}\"", path), path);
        }

        public static bool UnRegisterActiveX(string path)
        {
            return RegSvr32(string.Format("/s /u \"{0}\"", path), path);
        }

        private static bool RegSvr32(string arguments, string path)
        {
            if (!File.Exists(path) || !File.Exists(RegSvr32Path))
            {
                return false;
            }
            // The call runs with no window and no shell, and it blocks until regsvr32 ends.
            using (Process process = Process.Start(new ProcessStartInfo(RegSvr32Path, arguments) { UseShellExecute = false, CreateNoWindow = true }))
            {
                process.WaitForExit();
                return process.ExitCode == 0;
            }
        }
    }
}
