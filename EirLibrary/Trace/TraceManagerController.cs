using EirLibrary.Model;
using EirLibrary.SrService;
using EirLibrary.Tools;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace EirLibrary.Trace
{
    /// <summary>
    /// Starts and stops the traces of a session: Problem Steps Recorder, netsh trace and the
    /// product's traces through SrService. The view is the derived class's.
    /// </summary>
    public abstract class TraceManagerController
    {
        #region members
        protected MainModel _mainModel;
        protected TracePropertiesController _propertiesController;
        /// <summary>The properties file given at launch.</summary>
        protected string _argConfigFilePath;
        protected Log _log = Log.Instance;
        protected SrServiceClient _srService = new SrServiceClient();
        #endregion // members

        #region properties
        /// <summary>A product trace, taken by SrService, is ticked.</summary>
        protected bool SrServiceFeaturesChecked
        {
            get { return ProductTracesChecked.Any(); }
        }

        /// <summary>
        /// netsh trace, or event logs with all of them or a chosen one that this user can't read.
        /// </summary>
        protected bool ShouldRunAsAdmin
        {
            get
            {
                EventLogsProperties eventLogs = _mainModel.SystemProp.EventLogs;
                return _mainModel.NetworkProp.NetshTrace.IsEnabled
                    || (eventLogs.IsEnabled && (eventLogs.RetrieveAllEnabled || eventLogs.LogsList.Any(Utils.DoesEventLogNeedsPrivilege)));
            }
        }

        protected bool BootOrBootNowChecked
        {
            get
            {
                return _mainModel.SessionStartType == MainModel.SessionStartEnum.Boot
                    || _mainModel.SessionStartType == MainModel.SessionStartEnum.BootAndNow;
            }
        }

        /// <summary>The names of the ticked product traces.</summary>
        private IEnumerable<string> ProductTracesChecked
        {
            get
            {
                ProductProperties product = _mainModel.ProductProp;
                var traces = new Dictionary<string, PropertyModel>
                {
                    { nameof(product.TraceNetwork), product.TraceNetwork },
                    { nameof(product.TraceEncryption), product.TraceEncryption },
                    { nameof(product.TraceSystem), product.TraceSystem },
                    { nameof(product.TraceDevice), product.TraceDevice },
                    { nameof(product.Logs), product.Logs }
                };
                return traces.Where(trace => trace.Value.IsEnabled).Select(trace => trace.Key);
            }
        }
        #endregion // properties

        #region traces
        protected void EnsureResultDirectoryExists()
        {
            Directory.CreateDirectory(TraceResultController.ResultDirPath);
        }

        /// <summary>
        /// Starts recording into psr.zip; with indexThisPart, the file takes the next free index
        /// so that an earlier part is kept.
        /// </summary>
        protected void StartPsrTrace(bool indexThisPart)
        {
            string psrFilePath = Path.Combine(TraceResultController.ResultDirPath, "psr.zip");
            for (int index = 1; indexThisPart && File.Exists(psrFilePath); index++)
            {
                psrFilePath = Path.Combine(TraceResultController.ResultDirPath, $"psr{index}.zip");
            }
            Utils.StartCommand("psr", $"/start /output \"{psrFilePath}\" /gui 0").Dispose();
        }

        protected void StopPsrTrace()
        {
            Utils.RunCommand("psr", "/stop");
        }

        /// <summary>
        /// Starts the network capture; shouldResyncQpc, for a start made by a relaunched process,
        /// first notes the clock time beside the performance counter in qpc.txt.
        /// </summary>
        protected void StartNetshTrace(bool shouldResyncQpc = false)
        {
            if (shouldResyncQpc)
            {
                File.AppendAllText(Path.Combine(TraceResultController.ResultDirPath, "qpc.txt"),
                    $"{DateTime.Now:o} {Stopwatch.GetTimestamp()} {Stopwatch.Frequency}{Environment.NewLine}");
            }
            string traceFilePath = Path.Combine(TraceResultController.ResultDirPath, "netsh.etl");
            string report = _mainModel.NetworkProp.CabFile.IsEnabled ? "yes" : "no";
            string fileMode = _mainModel.UseCircularLogFile ? $"circular maxsize={(int)_mainModel.MaxFileSize}" : "single";
            Utils.RunCommand("netsh", $"trace start capture=yes tracefile=\"{traceFilePath}\" persistent=yes report={report} filemode={fileMode}");
            _propertiesController.IsNetshTraceRunning = true;
        }

        protected void StopNetshTrace()
        {
            Utils.RunCommand("netsh", "trace stop");
            _propertiesController.IsNetshTraceRunning = false;
        }

        /// <summary>
        /// Starts the product traces now when the session runs, and at boot for a boot session.
        /// </summary>
        protected void StartSrServiceTrace()
        {
            SrResponse response = _srService.StartSession(TraceResultController.ResultDirPath, ProductTracesChecked,
                _mainModel.UseCircularLogFile, (int)_mainModel.MaxFileSize, BootOrBootNowChecked, _propertiesController.IsSessionRunning);
            if (response?.StatusCode != SrResponse.EStatusCode.Success && response?.StatusCode != SrResponse.EStatusCode.WillStartAtBoot)
            {
                throw new TraceManagerException($"TraceManagerController!StartSrServiceTrace() : SrService replied {response?.StatusCode.ToString() ?? "nothing"}.");
            }
        }

        protected void StopSrServiceTrace()
        {
            SrResponse response = _srService.StopSession();
            if (response?.StatusCode != SrResponse.EStatusCode.Success && response?.StatusCode != SrResponse.EStatusCode.SessionNotStarted)
            {
                throw new TraceManagerException($"TraceManagerController!StopSrServiceTrace() : SrService replied {response?.StatusCode.ToString() ?? "nothing"}.");
            }
        }

        /// <summary>
        /// Best effort: stops what may run and resets the session state, each step on its own.
        /// </summary>
        protected void CleanTraceSession()
        {
            Utils.TryOrLog("stop PSR", () => { if (_mainModel.SystemProp.Psr.IsEnabled) StopPsrTrace(); });
            Utils.TryOrLog("stop netsh trace", () => { if (_propertiesController.IsNetshTraceRunning) StopNetshTrace(); });
            Utils.TryOrLog("stop the SrService session", () => { if (SrServiceFeaturesChecked) StopSrServiceTrace(); });
            Utils.TryOrLog("reset the session registry keys", _propertiesController.InitializeRegistryKeysWithDefaultValues);
            Utils.TryOrLog("delete the current properties file", _propertiesController.DeleteCurrentPropertiesFile);
            Utils.TryOrLog("delete the RunOnce entry", Utils.DeleteRunOnceAtBoot);
            SetViewState(false, "sessionStateDefault");
        }
        #endregion // traces

        #region view
        /// <summary>
        /// With a session running or waiting for boot, the window closes only once the current
        /// properties are saved: the next launch resumes from them.
        /// </summary>
        public bool OnExit()
        {
            if (_propertiesController.IsSessionRunning || _propertiesController.MustStartAtBoot)
            {
                return _propertiesController.SaveCurrentProperties();
            }
            return true;
        }

        protected virtual void SetRunAsAdmin(bool value)
        {
            _mainModel.RunAsAdmin = value;
        }

        protected virtual void SetStartType(MainModel.SessionStartEnum startType)
        {
            _mainModel.SessionStartType = startType;
        }

        protected abstract void SetViewState(bool isRunning, string stateMessageId = null);
        #endregion // view
    }
}
