using EirLibrary.Model;
using EirLibrary.Tools;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace EirLibrary.Trace
{
    /// <summary>
    /// End of a trace session: collects the ticked one-shot items into the result folder, then
    /// asks for a comment, zips the folder and tells the user, through the derived class.
    /// </summary>
    public abstract class TraceResultController
    {
        protected const string CommentFileName = "comment.txt";

        private readonly MainModel _model;

        protected TraceResultController(MainModel model)
        {
            _model = model;
        }

        /// <summary>The folder that the trace session fills.</summary>
        public static string ResultDirPath { get; } = Path.Combine(Log.DataDirPath, "Result");

        /// <summary>The name offered for the zip file.</summary>
        protected string ResultFileName
        {
            get { return $"Eir_{Environment.MachineName}_{DateTime.Now:yyyyMMdd_HHmmss}"; }
        }

        protected abstract void AskForComment();

        /// <summary>Zips the result folder; null when the user cancels.</summary>
        protected abstract string ZipAndSaveResult(string zipFilePath);

        protected abstract void ShowNotification(string messageId, Log.Level level);

        /// <summary>
        /// Without a result folder there is nothing to do. Else each ticked item is collected,
        /// a failure logged while the rest go on, then the folder is zipped with Eir.log and the
        /// comment, and deleted once saved.
        /// </summary>
        public void FinalizeTraceSession(string zipFilePath = null)
        {
            if (!Directory.Exists(ResultDirPath))
            {
                return;
            }

            if (_model.SystemProp.MSinfo32.IsEnabled)
            {
                Utils.TryOrLog("collect the msinfo32 report", () => Utils.RunCommand("msinfo32", $"/report \"{ResultFilePath("msinfo32.txt")}\""));
            }
            if (_model.SystemProp.Devices.IsEnabled)
            {
                Utils.TryOrLog("collect the device list", () => SaveOutput("devices.txt", "pnputil", "/enum-devices"));
            }
            if (_model.SystemProp.EventLogs.IsEnabled)
            {
                foreach (string log in EventLogsChosen)
                {
                    Utils.TryOrLog($"export the event log {log}", () => Utils.RunCommand("wevtutil", $"epl \"{log}\" \"{ResultFilePath(log + ".evtx")}\""));
                }
            }
            if (_model.NetworkProp.IpConfig.IsEnabled)
            {
                Utils.TryOrLog("collect ipconfig /all", () => SaveOutput("ipconfig.txt", "ipconfig", "/all"));
            }
            if (_model.NetworkProp.RoutePrint.IsEnabled)
            {
                Utils.TryOrLog("collect route print", () => SaveOutput("route.txt", "route", "print"));
            }
            Utils.TryOrLog("copy Eir.log", () => File.Copy(Log.Instance.LogFilePath, ResultFilePath("Eir.log"), true));

            AskForComment();

            try
            {
                if (ZipAndSaveResult(zipFilePath) == null)
                {
                    // Cancelled: the result stays in its folder.
                    ShowNotification("userMsgResultNotSaved", Log.Level.Warning);
                    return;
                }
                Utils.TryOrLog("delete the result folder", () => Directory.Delete(ResultDirPath, true));
                ShowNotification("userMsgResultSaved", Log.Level.Info);
            }
            catch (Exception e)
            {
                Log.Instance.Add("TraceResultController!FinalizeTraceSession() : can't save the result", e);
                ShowNotification("userMsgResultSaveError", Log.Level.Error);
            }
        }

        /// <summary>All event logs with retrieve-all, else the chosen ones.</summary>
        private IEnumerable<string> EventLogsChosen
        {
            get
            {
                EventLogsProperties eventLogs = _model.SystemProp.EventLogs;
                return eventLogs.RetrieveAllEnabled ? EventLog.GetEventLogs().Select(eventLog => eventLog.Log) : eventLogs.LogsList;
            }
        }

        private static string ResultFilePath(string fileName)
        {
            return Path.Combine(ResultDirPath, fileName);
        }

        private static void SaveOutput(string fileName, string command, string arguments)
        {
            File.WriteAllText(ResultFilePath(fileName), Utils.RunCommand(command, arguments));
        }
    }
}
