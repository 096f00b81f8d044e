/*
 * Detects another instance of the current executable in the same user session and brings its main
 * window to the front. SetForeground takes a process such as the one IsAlreadyRunning returns.
 */
using System;
using System.Diagnostics;
using System.Linq;
using EirLibrary.Tools;

namespace Eir.Application
{
    class ApplicationRunningHelper
    {
        private const int SW_RESTORE = 9;

        public static bool IsAlreadyRunning(out Process process)
        {
            var currentProcess = Process.GetCurrentProcess();
            var processes = Process.GetProcessesByName(currentProcess.ProcessName);

            // The current process is excluded by Id, and the session filter ignores copies run by
            // other logged-on users.
            process = processes.FirstOrDefault(
                p => p.Id != currentProcess.Id && p.SessionId == currentProcess.SessionId);
            return process != null;
        }
        public static void SetForeground(Process process)
        {
            IntPtr windowHandle = process.MainWindowHandle;
            // A process with no main window handle is left untouched, neither restored nor
            // focused.
            if (windowHandle != IntPtr.Zero)
            {
                
                if (NativeMethods.IsIconic(windowHandle))
                {
                    // Restore window if minimised
                    NativeMethods.ShowWindowAsync(windowHandle, SW_RESTORE);
                }
                NativeMethods.SetForegroundWindow(windowHandle);
            }
        }
    }


}
