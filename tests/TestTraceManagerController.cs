/*
 * Test double for the GUI trace manager controller: it sets the protected model and the properties
 * singleton itself, exposes the base class's admin and SrService rules, and records view state
 * instead of showing it. Start and Stop call the base steps in a fixed order.
 */
using EirLibrary.Model;
using EirLibrary.Trace;

namespace EirLibrary.Tests
{
    /// <summary>
    /// Stands for the GUI's controller: starts and stops a session the way it does, and keeps
    /// the view state it is given.
    /// </summary>
    internal class TestTraceManagerController : TraceManagerController
    {
        /// <summary>
        /// True until a SetViewState call says otherwise.
        /// </summary>
        public bool IsRunning { get; private set; } = true;
        public string StateMessageId { get; private set; }

        public TestTraceManagerController(MainModel model)
        {
            _mainModel = model;
            _propertiesController = TracePropertiesController.Instance;
            _propertiesController.MainModel = model;
        }

        public bool NeedsAdmin
        {
            get { return ShouldRunAsAdmin; }
        }

        public bool NeedsSrService
        {
            get { return SrServiceFeaturesChecked; }
        }

        public void Start()
        {
            EnsureResultDirectoryExists();
            StartPsrTrace(indexThisPart: false);
            StartNetshTrace();
            // The running flag is set before the SrService trace starts, and Stop clears it only
            // after every trace is stopped.
            _propertiesController.IsSessionRunning = true;
            StartSrServiceTrace();
        }

        public void Stop()
        {
            StopSrServiceTrace();
            StopPsrTrace();
            StopNetshTrace();
            _propertiesController.IsSessionRunning = false;
        }

        public void Clean()
        {
            CleanTraceSession();
        }

        protected override void SetViewState(bool isRunning, string stateMessageId = null)
        {
            IsRunning = isRunning;
            StateMessageId = stateMessageId;
        }
    }
}
