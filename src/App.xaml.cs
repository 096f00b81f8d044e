using Eir.Application;
using Eir.TraceManager;
using EirLibrary.Trace;
using System.Diagnostics;
using System.Windows;

namespace Eir
{
    /// <summary>
    /// Start: one Eir a user session, except while a privilege elevation is under way (the
    /// elevated copy starts while the old one is still closing).
    /// </summary>
    public partial class App : System.Windows.Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Process process;
            if (!TracePropertiesController.Instance.IsPerformingPrivilegeElevation && ApplicationRunningHelper.IsAlreadyRunning(out process))
            {
                ApplicationRunningHelper.SetForeground(process);
                Shutdown();
                return;
            }

            // The first argument is a properties file to load.
            new GuiTraceManagerController().StartApplication(e.Args.Length > 0 ? e.Args[0] : null);
        }
    }
}
