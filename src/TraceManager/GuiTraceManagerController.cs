/*
 * Drives the windowed trace tool. StartApplication builds the main view model and its commands,
 * shows the window and loads session properties; InitEir then reconciles the GUI with trace state
 * left by an earlier run, boot or elevation. The Start, Stop, Save and Import commands route to
 * StartTrace, StopTrace, SaveProperties and ImportProperties. Their guards read shared
 * TracePropertiesController flags and TraceRunningInOtherSession. State carries between processes
 * through those flags and a current-properties file, written by StartTrace and PrivilegeElevation
 * and deleted by InitEir and StopTrace.
 */
using EirLibrary.Localization;
using EirLibrary.Model;
using EirLibrary.SrService;
using EirLibrary.Trace;
using EirLibrary.Tools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;

namespace Eir.TraceManager
{
    /// <summary>
    /// TraceManager controller - the one with a GUI.
    /// View binds, events handlers,
    ///  actions on the trace system :
    ///  * Start type
    ///  * Registry keys
    ///  * Model
    ///  * Save current properties
    /// </summary>
    internal class GuiTraceManagerController : TraceManagerController
    {
        #region members
        // The window
        private Eir.GUI.MainVM _viewModel;
        /// <summary>
        /// Assigned by StartGUI, which passes this controller to the window; it is null until
        /// StartApplication reaches that call.
        /// </summary>
        private Eir.GUI.MainWindow _window;
        #endregion // members

        #region properties
        /// <summary>
        /// Set to true by InitEir when the flag file exists but no session is recorded as running.
        /// While it is true, every Can* guard in this class returns false, so all commands stay
        /// disabled.
        /// </summary>
        protected bool TraceRunningInOtherSession { get; set; }
        #endregion // properties

        #region constructor
        /// <summary>
        /// Initialize
        ///  * the member variables
        ///  * the domain model MainModel
        ///  * the properties controller
        /// </summary>
        public GuiTraceManagerController()
        {
        }
        #endregion // constructor

        #region public methods
        /// <summary>
        /// Called at start up : the GUI
        /// </summary>
        /// <param name="configFileName">File containing the trace session properties to load at start.</param>
        public void StartApplication(string configFileName = null)
        {
            // Read by LoadProperties further down; null or empty means the default properties are
            // loaded.
            _argConfigFilePath = configFileName;

            // Load properties
            this._mainModel = new MainModel();
            // The view model must exist before StartGUI binds the window to it and before WPF
            // queries the command guards, which read it. The commands are RelayCommands, so their
            // enabled state is refreshed by WPF requery rather than by this controller.
            this._viewModel = new Eir.GUI.MainVM(_mainModel)
            {
                CurrentStateMessage = Message.Get("sessionStateDefault"),
                IsRunning = false, // Applying LocalizeExtension converter
                RunAsAdmin = Utils.IsAdmin(), // Default value !
                StartTypesAvailable = new List<MainModel.SessionStartEnum> // Store possible values
                {
                    MainModel.SessionStartEnum.Now,
                    MainModel.SessionStartEnum.Boot,
                    MainModel.SessionStartEnum.BootAndNow
                },
                StartType = MainModel.SessionStartEnum.Now, // Default value !
                UseCircularLogFile = false,
                MaxFileSizesAvailable = new List<MainModel.MaxFileSizeEnum> // Store allowed values
                {
                    MainModel.MaxFileSizeEnum.MFS_100MB,
                    MainModel.MaxFileSizeEnum.MFS_500MB,
                    MainModel.MaxFileSizeEnum.MFS_1GB,
                    MainModel.MaxFileSizeEnum.MFS_2GB,
                    MainModel.MaxFileSizeEnum.MFS_4GB,
                    MainModel.MaxFileSizeEnum.MFS_8GB,
                    MainModel.MaxFileSizeEnum.MFS_16GB,
                    MainModel.MaxFileSizeEnum.MFS_32BG
                },
                MaxFileSize = MainModel.MaxFileSizeEnum.MFS_1GB, // Default value
                StartCommand = new Eir.Infrastructure.RelayCommand(StartTrace, CanStartTracing),
                StopCommand = new Eir.Infrastructure.RelayCommand(StopTrace, CanStopTracing),
                SaveCommand = new Eir.Infrastructure.RelayCommand(SaveProperties, CanSaveProperties),
                ImportCommand = new Eir.Infrastructure.RelayCommand(ImportProperties, CanImportProperties),
                Notifications = new ObservableCollection<Eir.GUI.NotificationVM>()
            };

            this._propertiesController = TracePropertiesController.Instance;
            // The properties controller and the view model share this one model instance.
            // LoadProperties below reads its results back from _mainModel.
            this._propertiesController.MainModel = this._mainModel; // Init TracePropertiesController! with MainModel

            // Start GUI before loading, so that a load failure is shown; an empty properties tree
            // stands in until the loaded one replaces it below.
            this._viewModel.PropertiesVm = new Eir.GUI.PropertiesVM();
            // StartGUI must come after the placeholder PropertiesVm, because CanSaveProperties
            // dereferences _viewModel.PropertiesVm as soon as WPF queries the Save command.
            StartGUI();

            // For example, a launch with a config file path while IsSessionRunning is true ignores
            // that file after the warning box.
            if (!string.IsNullOrEmpty(_argConfigFilePath) && _propertiesController.IsSessionRunning)
            {
                MessageBox.Show(Message.Get("userMsgWarningLoadDefault"), Message.Get("windowTitle"),
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                LoadProperties(null); // Session can't run with custom propreties, we load default
            }
            else
            {
                LoadProperties(_argConfigFilePath);
            }

            // Built after LoadProperties, so the tree reflects the loaded model; CheckState is
            // called before the tree replaces the placeholder assigned before StartGUI.
            Eir.GUI.PropertiesVM propertiesVm = new Eir.GUI.PropertiesVM();
            propertiesVm.PropertiesList = Eir.GUI.PropertiesArborescenceBuilder.GetPropertiesList(propertiesVm, _mainModel, _viewModel); // Initialize PropertiesList
            propertiesVm.CheckState();
            this._viewModel.PropertiesVm = propertiesVm;

            // Initialize Eir
            InitEir(); // For the case where the controller was restarted
        }
        #endregion // public methods

        #region protected methodes
        /// <summary>
        /// Sets the window's DataContext to _viewModel, so it must run after the view model is
        /// built. Show does not block, so StartApplication continues loading while the window is
        /// displayed.
        /// </summary>
        private void StartGUI()
        {
            _window = new Eir.GUI.MainWindow(this); // Transmit controller
            _window.DataContext = _viewModel; // Bind it to MainVM
            _window.Show();
        }
        /// <summary>
        /// Start is allowed only when all of these hold: no session is running or armed for boot;
        /// at least one of the network, product or system groups is enabled; the SrService
        /// connection is up whenever SrService features are checked; and no other session owns the
        /// trace. For example, with only SystemProp enabled, SrService unchecked and nothing
        /// running, it returns true.
        /// </summary>
        private bool CanStartTracing()
        {
            return !_propertiesController.IsSessionRunning 
                && !_propertiesController.MustStartAtBoot
                && (_mainModel.NetworkProp.IsEnabled || _mainModel.ProductProp.IsEnabled || _mainModel.SystemProp.IsEnabled)
                && (!SrServiceFeaturesChecked || _propertiesController.IsConnectedToSrService)
                && !TraceRunningInOtherSession;
        }
        /// <summary>
        /// Also true when only a boot start is armed, so a pending boot start can be cancelled
        /// through StopTrace.
        /// </summary>
        private bool CanStopTracing()
        {
            return (_propertiesController.IsSessionRunning || _propertiesController.MustStartAtBoot) && !TraceRunningInOtherSession; // No boot status : should never happen
        }
        private bool CanBecomeAdmin()
        {
            // Offered only to a non-admin process with no running session, because a successful
            // PrivilegeElevation shuts this process down.
            return !_propertiesController.IsSessionRunning && !Utils.IsAdmin() && !TraceRunningInOtherSession;
        }
        private bool CanSaveProperties()
        {
            // The comparison with false lets both true and null pass, so saving is blocked only
            // when the tree's IsChecked is exactly false.
            return !_propertiesController.IsSessionRunning && _viewModel.PropertiesVm.IsChecked != false && !TraceRunningInOtherSession;
        }
        private bool CanImportProperties()
        {
            return !_propertiesController.IsSessionRunning && !TraceRunningInOtherSession;
        }
        #endregion // protected methods

        #region Eir methods
        /// <summary>
        /// Reconciles the GUI with persisted trace state. It handles, in order, a session owned
        /// elsewhere, a pending elevation, a boot-armed or still-running local session, and then
        /// SrService's own session. A failure is not propagated: it cleans the session, logs and
        /// raises the init warning. The finally block clears the one-shot DidStartAtBoot and
        /// MustStartAtProcessLaunch flags on every path, including the early returns.
        /// </summary>
        private void InitEir()
        {
            try
            {
                // Can't run if the flag file exists but no trace session saved in the registry:
                //  it can't be started, another tool as EirGui or SB is running
                if (!_propertiesController.IsSessionRunning && _propertiesController.FlagFileExists)
                {
                    // The view shows the running state so the start controls look busy. Returning
                    // here skips the SrService query and the current-properties cleanup.
                    SetViewState(true, "sessionStateRunningInOtherSession");
                    TraceRunningInOtherSession = true;
                    return;
                }

                // None admin
                if (!Utils.IsAdmin())
                {
                    // _mainModel.RunAsAdmin comes from the loaded properties. A non-admin process
                    // that must run elevated relaunches itself and stops initialising here.
                    if (_mainModel.RunAsAdmin)
                    { // Must run as admin but is not admin -->  perform elevation
                        PrivilegeElevation();
                        return;
                    }
                }
                // Admin
                else if (_mainModel.RunAsAdmin)
                { // Running as admin (was launch with "runas" or "Run as administrator")
                    // Restore GUI and registry keys
                    SetRunAsAdmin(true);
                    // PrivilegeElevation raised this flag before the relaunch; it is cleared once
                    // the process is running elevated with RunAsAdmin set.
                    _propertiesController.IsPerformingPrivilegeElevation = false;
                }


                // With SrService unchecked and neither Psr nor netsh enabled, there is nothing to
                // resume. The session is finalised straight away and marked not running, mirroring
                // StartTrace's nothing-to-perform branch.
                if (!SrServiceFeaturesChecked && !_mainModel.SystemProp.Psr.IsEnabled && !_mainModel.NetworkProp.NetshTrace.IsEnabled)
                {
                    // Nothing to perform !
                    new GuiTraceResultController(_mainModel, _viewModel).FinalizeTraceSession();
                    _propertiesController.IsSessionRunning = false;
                }
                else
                {
                    // Handle boot traces before InitTrace to prevent false positive for SessionStartEnum.BootAndNow
                    if (_propertiesController.MustStartAtBoot && !Utils.EirRunOnceRegKeyExists())
                    { // Boot event
                        // A boot start was armed and the RunOnce key is gone. The code treats this
                        // as a boot having happened: DidStartAtBoot is raised for this run only
                        // and the armed flag is cleared.
                        _propertiesController.DidStartAtBoot = true;
                        _propertiesController.MustStartAtBoot = false;
                        if (_mainModel.SessionStartType == MainModel.SessionStartEnum.Boot || _mainModel.SessionStartType == MainModel.SessionStartEnum.BootAndNow)
                        { // Boot was our last session
                            Utils.RunOnceAtBoot(); // Prepare next boot
                        }
                    }

                    // Resumes when a session was recorded as running, a boot start just happened,
                    // or the pre-elevation process asked for a start on relaunch through
                    // MustStartAtProcessLaunch.
                    if (_propertiesController.IsSessionRunning || _propertiesController.DidStartAtBoot || _propertiesController.MustStartAtProcessLaunch)
                    {
                        // Start Psr
                        if (_mainModel.SystemProp.Psr.IsEnabled)
                        {
                            // Psr is started only after a boot, after an elevation relaunch, or
                            // for BootAndNow. A Now session that was merely still running is not
                            // restarted here.
                            if (_propertiesController.DidStartAtBoot || _propertiesController.MustStartAtProcessLaunch || _mainModel.SessionStartType == MainModel.SessionStartEnum.BootAndNow)
                            {
                                StartPsrTrace(indexThisPart: false);
                                if (_mainModel.SessionStartType == MainModel.SessionStartEnum.BootAndNow)
                                { // And now: warning the Psr can't be started on next session
                                    ShowNotification("userMsgWarningPsrBootAndNow", Eir.GUI.NotificationVM.EType.Information);
                                }
                            }
                        }

                        // Start Netsh
                        if (_mainModel.NetworkProp.NetshTrace.IsEnabled)
                        {
                            // Netsh is started fresh, with a QPC resync, only after a boot of a
                            // Boot-type session or after an elevation relaunch; every other case
                            // just marks it running. For example, BootAndNow after a reboot has
                            // DidStartAtBoot true but its type is not Boot, so netsh is marked
                            // running and not restarted.
                            if ((_propertiesController.DidStartAtBoot && (_mainModel.SessionStartType == MainModel.SessionStartEnum.Boot)) || _propertiesController.MustStartAtProcessLaunch)
                            { // Boot at last session
                                StartNetshTrace(shouldResyncQpc: true);
                            }
                            else
                            { // Was still on during previous sesison
                                _propertiesController.IsNetshTraceRunning = true;
                            }
                        }

                        // The state and flag are set only after the traces above started without
                        // throwing; a throw skips to CleanTraceSession instead.
                        SetViewState(true, "sessionStateRunning");
                        _propertiesController.IsSessionRunning = true;
                    }
                    else if (_propertiesController.MustStartAtBoot)
                    { // Start at boot
                        // A boot start is armed but has not happened yet, so the pending-boot
                        // state is shown and nothing is started.
                        SetViewState(true, "sessionStateBootStart");
                    }
                }

                // SrService
                SrResponse response = _srService.IsSessionStarted();
                // SrService is queried on every path that reaches here, even when its features are
                // unchecked. A null response is turned into an exception so initialisation takes
                // the failure path below.
                if (response == null)
                {
                    throw new TraceManagerException("TraceManagerController!InitEir() : error, no message received.");
                }
                // Is a session is being started or already started ?
                if (response.StatusCode == SrResponse.EStatusCode.Success)
                {
                    // Success means SrService already has a session, so the view shows running
                    // whatever the local traces did.
                    SetViewState(true, "sessionStateRunning");
                }
                else if (response.StatusCode == SrResponse.EStatusCode.WillStartAtBoot)
                {
                    SetViewState(true, "sessionStateBootStart");
                }
                else if ((response.StatusCode == SrResponse.EStatusCode.SessionNotStarted) && SrServiceFeaturesChecked)
                { // Not yet started
                    // SrService has no session yet. It is started only when its features are
                    // checked and this run is resuming a session or completing a post-elevation
                    // start.
                    if (_propertiesController.IsSessionRunning || _propertiesController.MustStartAtProcessLaunch)
                    {
                        StartSrServiceTrace();
                        SetViewState(true, "sessionStateRunning");
                        _propertiesController.IsSessionRunning = true;
                    }
                }

                // Remove the "current properties" file : used to resume a running or start at boot trace session !
                if (_propertiesController.CurrentConfigFileExists)
                {
                    // Deleted only when every step above succeeded.
                    _propertiesController.DeleteCurrentPropertiesFile();
                }

                // This flag is set only when the steps above complete without an exception.
                // CanStartTracing depends on it whenever SrService features are checked.
                _propertiesController.IsConnectedToSrService = true;
            }
            catch (SrServiceException sr)
            {
                // Connection failures clean up the partial session and raise the init warning
                // flag. IsConnectedToSrService is not set on this or the general failure path.
                CleanTraceSession();
                _log.Add("GuiTraceManagerController!InitEir() : error, can't connect to SrService.", sr);
                _viewModel.EirInitWarningMsgEnabled = true;
                // An exception is raised in _sessionController.InitTrace : application shall stop
            }
            catch (Exception e)
            {
                CleanTraceSession();
                // The exception is formatted into the message text at Error level rather than
                // passed as an exception object.
                _log.Add(string.Format("GuiTraceManagerController!InitEir() : error while initiating Eir : {0}", e), Log.Level.Error);
                _viewModel.EirInitWarningMsgEnabled = true;
            }
            finally
            {
                // No more needed
                _propertiesController.DidStartAtBoot = false;
                _propertiesController.MustStartAtProcessLaunch = false;
            }
        }
        #endregion // Eir methods

        #region Commands events
        /// <summary>
        /// Runs the Start command. It checks the elevation requirements, arms a boot start and/or
        /// starts Psr, netsh and SrService tracing now, then saves the current properties for a
        /// later resume. Any exception in these steps cleans the session, logs and shows an error
        /// notification.
        /// </summary>
        public void StartTrace()
        {
            try
            {
                EnsureResultDirectoryExists();

                // The previous log is deleted before any trace starts, so the log holds only this
                // attempt.
                _log.DeleteLogFile();

                // If ShouldRunAsAdmin is true but the model's RunAsAdmin is false, the start is
                // refused with an error notification before any trace state changes.
                if (ShouldRunAsAdmin && !_mainModel.RunAsAdmin)
                {
                    _viewModel.Notifications.Add(new Eir.GUI.NotificationVM(Eir.GUI.NotificationVM.EType.Error, Message.Get("warningMsgShouldRunAsAdmin")));
                    return;
                }

                if (!SrServiceFeaturesChecked && !_mainModel.SystemProp.Psr.IsEnabled && !_mainModel.NetworkProp.NetshTrace.IsEnabled)
                {
                    // Nothing to perform !
                    if (_mainModel.RunAsAdmin && !Utils.IsAdmin())
                    {
                        // The relaunched process's InitEir runs its own nothing-to-perform branch,
                        // so it finalises there.
                        _propertiesController.MustStartAtProcessLaunch = true;
                        PrivilegeElevation();
                        return;
                    }
                    new GuiTraceResultController(_mainModel, _viewModel).FinalizeTraceSession();
                }
                else
                {
                    // The RunOnce entry and MustStartAtBoot are armed for both Boot and
                    // BootAndNow. Only pure Boot switches the view to the pending-boot state,
                    // because BootAndNow also starts a session below.
                    if (BootOrBootNowChecked)
                    { // Always on next boot
                        Utils.RunOnceAtBoot();
                        _propertiesController.MustStartAtBoot = true;

                        // If not "and now", must wait boot to start trace and show this specific message
                        if (_mainModel.SessionStartType == MainModel.SessionStartEnum.Boot)
                        {
                            SetViewState(true, "sessionStateBootStart");
                            ShowNotification("userMsgWillStartAtBoot", Eir.GUI.NotificationVM.EType.Information);
                        }
                    }
                    // Start now
                    if (_mainModel.SessionStartType == MainModel.SessionStartEnum.Now || _mainModel.SessionStartType == MainModel.SessionStartEnum.BootAndNow)
                    {
                        // Run as admin
                        if (_mainModel.RunAsAdmin && !Utils.IsAdmin())
                        {
                            // The flag tells the relaunched process's InitEir to start the traces,
                            // and this process stops here. A boot entry armed above stays in
                            // place.
                            _propertiesController.MustStartAtProcessLaunch = true;
                            PrivilegeElevation();
                            return;
                        }
                        else
                        {
                            SetViewState(true, "sessionStateRunning");
                        }

                        if (_mainModel.SystemProp.Psr.IsEnabled)
                        {
                            StartPsrTrace(indexThisPart: false);
                            // MustStartAtBoot is true here only when the boot entry was armed
                            // above, so the warning appears for BootAndNow sessions.
                            if (_mainModel.SessionStartType == MainModel.SessionStartEnum.BootAndNow && _propertiesController.MustStartAtBoot)
                            { // And now: warning the Psr can't be started on next session
                                ShowNotification("userMsgWarningPsrBootAndNow", Eir.GUI.NotificationVM.EType.Information);
                            }
                        }
                        if (_mainModel.NetworkProp.NetshTrace.IsEnabled)
                        {
                            StartNetshTrace();
                        }

                        // Marked running only after Psr and netsh started without throwing.
                        _propertiesController.IsSessionRunning = true;
                    }

                    // SrService tracing starts for every start type, including pure Boot, whenever
                    // its features are checked.
                    if (SrServiceFeaturesChecked)
                    {
                        StartSrServiceTrace();
                    }

                    // The saved file is what InitEir needs to resume. A false result is thrown so
                    // the catch tears down the session, even though traces have already started.
                    if (!_propertiesController.SaveCurrentProperties())
                    {
                        throw new TraceManagerException("Couldn't save current session properties file !");
                    }
                }
            }
            catch (Exception e)
            {
                // The catch covers every step above, so CleanTraceSession can be reached with any
                // subset of the traces started.
                CleanTraceSession();
                _log.Add("TraceManagerController!StartTrace()", e);
                ShowNotification("userMsgStartError", Eir.GUI.NotificationVM.EType.Error);
            }
        }
        /// <summary>
        /// Runs the Stop command. It stops SrService first and disarms a pending boot start; Psr,
        /// netsh and finalisation run only if a session was running. It then resets the view,
        /// deletes the current-properties file, clears the flags and removes the RunOnce entry.
        /// </summary>
        public void StopTrace()
        {
            try
            {
                if (SrServiceFeaturesChecked)
                {
                    StopSrServiceTrace();
                }

                if (_propertiesController.MustStartAtBoot)
                {
                    _propertiesController.MustStartAtBoot = false;

                    // The cancellation notice appears only for pure Boot; a BootAndNow session
                    // also had a live session that is stopped below.
                    if (_mainModel.SessionStartType == MainModel.SessionStartEnum.Boot)
                    { // Boot start canceled
                        ShowNotification("userMsgWillStartAtBootCanceled", Eir.GUI.NotificationVM.EType.Information);
                    }
                }

                // A Boot session that has not booted yet has IsSessionRunning false, so it skips
                // the Psr and netsh stop and the finalisation.
                if (_propertiesController.IsSessionRunning)
                {
                    if (_mainModel.SystemProp.Psr.IsEnabled)
                    {
                        StopPsrTrace();
                    }
                    if (_mainModel.NetworkProp.NetshTrace.IsEnabled)
                    {
                        StopNetshTrace();
                    }

                    new GuiTraceResultController(_mainModel, _viewModel).FinalizeTraceSession();
                }

                SetViewState(false, "sessionStateDefault");

                // Remove the "current properties" file : used to resume a running or start at boot trace session !
                if (_propertiesController.CurrentConfigFileExists)
                {
                    _propertiesController.DeleteCurrentPropertiesFile();
                }

                _propertiesController.IsSessionRunning = false;
                _propertiesController.DidStartAtBoot = false;

                if (Utils.EirRunOnceRegKeyExists())
                {
                    // Removed so the next boot does not start tracing again after an explicit
                    // stop.
                    Utils.DeleteRunOnceAtBoot();
                }
            }
            catch (Exception e)
            {
                // Stop failures go through the same CleanTraceSession as start failures, then show
                // a notification.
                CleanTraceSession();
                _log.Add("TraceManagerController!StopTrace() : error", e);
                ShowNotification("userMsgStopError", Eir.GUI.NotificationVM.EType.Error);
            }
        }

        /// <summary>
        /// Asks for a target file and saves the properties there. A cancelled dialog saves nothing,
        /// and a false result from the properties controller becomes an error notification.
        /// </summary>
        public void SaveProperties()
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();

            // Set filter for file extension and default file extension 
            saveFileDialog.FileName = "EirConf";
            saveFileDialog.DefaultExt = "econf";
            // The filter is in label|pattern pairs, giving two entries: econf files first, then
            // all files.
            saveFileDialog.Filter = $"{Message.Get("FileDialog_EconfFile")}|*.econf|{Message.Get("FileDialog_AllFiles")}|*.*";

            // Display save file dialog box
            Nullable<bool> result = saveFileDialog.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                if (!_propertiesController.SaveProperties(saveFileDialog.FileName))
                {
                    _viewModel.Notifications.Add(new Eir.GUI.NotificationVM(Eir.GUI.NotificationVM.EType.Error, Message.Get("userMsgPropSaveFail")));
                }
            }
        }
        /// <summary>
        /// Loads a chosen file into the model, rebuilds the properties tree, and copies the start
        /// type, run-as-admin, circular-log and max-size values back into the view model. The
        /// rebuild and copy happen even when the load fails, after the error notification.
        /// </summary>
        public void ImportProperties()
        {
            // Create OpenFileDialog
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension
            openFileDialog.Filter = $"{Message.Get("FileDialog_EconfFile")}|*.econf|{Message.Get("FileDialog_AllFiles")}|*.*";

            // Open the default user profile folder /Properties
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // Display OpenFileDialog by calling ShowDialog method
            Nullable<bool> result = openFileDialog.ShowDialog();

            // Get the selected file name and display a message box
            if (result == true)
            {
                // Load
                if (!_propertiesController.LoadProperties(openFileDialog.FileName))
                {
                    _viewModel.Notifications.Add(new Eir.GUI.NotificationVM(Eir.GUI.NotificationVM.EType.Error, Message.Get("userMsgPropLoadFail")));
                }

                // Not MVVM : but it works so ...
                // Create and fill PropertiesList
                Eir.GUI.PropertiesVM propertiesVm = new Eir.GUI.PropertiesVM();
                // The list is built under the new PropertiesVM, which replaces the current one so
                // the view rebinds.
                propertiesVm.PropertiesList = Eir.GUI.PropertiesArborescenceBuilder.GetPropertiesList(propertiesVm, _mainModel, _viewModel); // Initialize PropertiesList
                propertiesVm.CheckState();
                // Fill other MainVM
                _viewModel.StartType = _mainModel.SessionStartType;
                // Unlike LoadProperties, the import also copies RunAsAdmin into the view model.
                _viewModel.RunAsAdmin = _mainModel.RunAsAdmin;
                _viewModel.UseCircularLogFile = _mainModel.UseCircularLogFile;
                _viewModel.MaxFileSize = _mainModel.MaxFileSize;
                // Update ViewModel
                _viewModel.PropertiesVm = propertiesVm;
            }
        }
        /// <summary>
        /// Saves the current properties, relaunches the entry assembly with the runas verb (the UAC
        /// elevation prompt) and shuts this process down. IsPerformingPrivilegeElevation is raised
        /// first and is cleared again on failure.
        /// </summary>
        public void PrivilegeElevation()
        {
            try
            {
                _propertiesController.IsPerformingPrivilegeElevation = true;

                // Save because the current session must be resumed
                _propertiesController.SaveCurrentProperties();

                // The same executable is launched by its full path, with no command-line
                // arguments.
                var processInfo = new ProcessStartInfo(new FileInfo(Assembly.GetEntryAssembly().Location).FullName);
                processInfo.Verb = "runas"; // Run ourself as admin ...
                // The process handle is disposed at once; this process does not wait for the
                // elevated one.
                using (var process = Process.Start(processInfo))
                {
                }
                System.Windows.Application.Current.Shutdown();
            }
            catch (Exception e)
            {
                // Reached when Process.Start throws, for example when the UAC prompt is declined,
                // or when an earlier step fails.
                _log.Add("TraceManagerController!PrivilegeElevation() error", e);
                ShowNotification("userMsgPrivilegeElevationError", Eir.GUI.NotificationVM.EType.Error);
                _propertiesController.IsPerformingPrivilegeElevation = false;

                // With a session running, the process shuts down. Otherwise, the registry keys are
                // reset to defaults, the current-properties file is deleted and the view returns
                // to idle.
                if (_propertiesController.IsSessionRunning)
                {
                    System.Windows.Application.Current.Shutdown(); // Back to previous state
                }
                else
                {
                    _propertiesController.InitializeRegistryKeysWithDefaultValues();
                    _propertiesController.DeleteCurrentPropertiesFile();

                    // No message id is passed, so only the running flag changes and the state text
                    // stays as it was.
                    SetViewState(false); // No new session has been started
                }
            }
        }
        #endregion // Commands events

        #region View control methods
        protected override void SetRunAsAdmin(bool value)
        {
            // Base state is updated first, then mirrored into the view model so the bound control
            // follows.
            base.SetRunAsAdmin(value);

            _viewModel.RunAsAdmin = value;
        }
        protected override void SetStartType(MainModel.SessionStartEnum startType)
        {
            base.SetStartType(startType);

            _viewModel.StartType = startType;
        }
        protected void ShowNotification(string messageId, Eir.GUI.NotificationVM.EType messageType)
        {
            _viewModel.Notifications.Add(new Eir.GUI.NotificationVM(messageType, Message.Get(messageId)));
        }
        protected override void SetViewState(bool isRunning, string stateMessageId = null)
        {
            _viewModel.IsRunning = isRunning;
            // A null id keeps the current state text; otherwise the text is looked up through
            // Message.Get.
            if (stateMessageId != null)
            {
                _viewModel.CurrentStateMessage = Message.Get(stateMessageId);
            }
        }
        #endregion // View control methods

        #region Model
        /// <summary>
        /// Loads from filePath when it is given, or the default properties otherwise. The start
        /// type, circular-log and max-size values are then copied into the view model.
        /// </summary>
        private void LoadProperties(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                if (!_propertiesController.LoadProperties(filePath))
                {
                    ShowNotification("msgBoxPropLoadFail", Eir.GUI.NotificationVM.EType.Error);
                    // An exception is raised if !result
                }
            }
            else
            {
                _propertiesController.LoadProperties();
            }

            // Copied even after a failed load, so the view shows whatever the model holds.
            _viewModel.StartType = _mainModel.SessionStartType;
            _viewModel.UseCircularLogFile = _mainModel.UseCircularLogFile;
            _viewModel.MaxFileSize = _mainModel.MaxFileSize;
        }
        #endregion // Model
    }
}
