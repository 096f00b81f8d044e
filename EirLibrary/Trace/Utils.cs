using EirLibrary.Tools;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Security.Principal;

namespace EirLibrary.Trace
{
    /// <summary>
    /// Rights, start at boot and the commands that Eir runs.
    /// </summary>
    public static class Utils
    {
        private const string RunOnceKeyPath = @"Software\Microsoft\Windows\CurrentVersion\RunOnce";
        private const string RunOnceValueName = "Eir";

        public static bool IsAdmin()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary>
        /// Runs Eir at the next logon. Windows removes the value when it runs it, which is how
        /// Eir tells that a boot happened.
        /// </summary>
        public static void RunOnceAtBoot()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RunOnceKeyPath))
            {
                key.SetValue(RunOnceValueName, $"\"{Process.GetCurrentProcess().MainModule.FileName}\"");
            }
        }

        public static bool EirRunOnceRegKeyExists()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunOnceKeyPath))
            {
                return key?.GetValue(RunOnceValueName) != null;
            }
        }

        public static void DeleteRunOnceAtBoot()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunOnceKeyPath, true))
            {
                key?.DeleteValue(RunOnceValueName, false);
            }
        }

        /// <summary>
        /// True when this user cannot read the event log.
        /// </summary>
        public static bool DoesEventLogNeedsPrivilege(string log)
        {
            try
            {
                using (EventLog eventLog = new EventLog(log))
                {
                    // Reading the entries is what a user without the right is refused.
                    int count = eventLog.Entries.Count;
                    return false;
                }
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Starts a command without a window and without waiting for it.
        /// </summary>
        internal static Process StartCommand(string fileName, string arguments)
        {
            return Process.Start(new ProcessStartInfo(fileName, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true
            });
        }

        /// <summary>
        /// Runs a command to its end and gives its output; a non-zero exit code throws.
        /// </summary>
        internal static string RunCommand(string fileName, string arguments)
        {
            using (Process process = StartCommand(fileName, arguments))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new TraceManagerException($"'{fileName} {arguments}' failed with exit code {process.ExitCode}.");
                }
                return output;
            }
        }

        /// <summary>
        /// Runs one step of a best effort job: a failure is logged and the job goes on.
        /// </summary>
        internal static void TryOrLog(string step, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Log.Instance.Add($"Can't {step}.", e);
            }
        }
    }
}
