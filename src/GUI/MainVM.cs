/*
 * View model for the main window that holds display state and writes some settings straight into
 * the shared MainModel. The setters of RunAsAdmin, StartType, UseCircularLogFile and MaxFileSize
 * update the model before raising their own change notification, so the model already holds the
 * new value when bound controls react. IsRunning drives two derived flags, IsNotRunning and
 * IsConfigurationEnabled, which have no setters of their own. Commands are assigned from outside,
 * and icons are static, loaded once per type from embedded SVG resources.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;
using Eir.Infrastructure;
using Eir.Tools;
using EirLibrary.Localization;
using EirLibrary.Model;
using EirLibrary.Trace;
using System.Collections.Generic;

namespace Eir.GUI
{
    public class MainVM : NotifyPropertyBase
    {
        public MainVM(MainModel model)
        {
            this._model = model;
        }

        /// <summary>
        /// These resource names are resolved by SvgPathFinder when the static icon properties below
        /// are initialised.
        /// </summary>
        private const string StartTracesIconResourceName = "Eir.Resources.StartTracesIcon.svg";
        private const string StopTracesIconResourceName = "Eir.Resources.StopTracesIcon.svg";
        private const string SaveIconResourceName = "Eir.Resources.SaveIcon.svg";
        private const string ImportIconResourceName = "Eir.Resources.ImportIcon.svg";
        private const string WarningIconResourceName = "Eir.Resources.WarningIcon.svg";

        private MainModel _model;
        private string _currentStateMessage;
        private ObservableCollection<NotificationVM> _notifications;
        private PropertiesVM _propertiesVm;
        private bool _isRunning;
        private bool _isNotRunning;
        private bool _runAsAdmin;
        private bool _psrWarningMsgEnabled;
        private bool _eirInitWarningMsgEnabled;
        private MainModel.SessionStartEnum _startType;
        private List<MainModel.SessionStartEnum> _startTypesAvailable;

        #region Properties

        public string CurrentStateMessage
        {
            get { return _currentStateMessage; }
            set { SetField(ref _currentStateMessage, value); }
        }

        public ObservableCollection<NotificationVM> Notifications
        {
            get { return _notifications; }
            set { SetField(ref _notifications, value); }
        }

        public PropertiesVM PropertiesVm
        {
            get { return _propertiesVm; }
            set { SetField(ref _propertiesVm, value); }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            // IsNotRunning has no setter, so its backing field is updated here with the negated
            // value. IsConfigurationEnabled reads _isRunning directly, so it only needs a change
            // notification.
            set
            {
                SetField(ref _isRunning, value);
                SetField(ref _isNotRunning, !value, nameof(IsNotRunning));
                OnPropertyChanged(nameof(IsConfigurationEnabled));
            }
        }
        public bool IsNotRunning
        {
            get { return _isNotRunning; }
        }

        public bool IsConfigurationEnabled
        {
            get { return !_isRunning; }
        }

        public bool RunAsAdmin
        {
            get { return _runAsAdmin; }
            set
            {
                // model must be update immediately
                _model.RunAsAdmin = value;
                // The PSR warning shows only when not running as admin and PSR is enabled. For
                // example, turning admin off while PSR is on sets it to true, and turning admin on
                // always clears it.
                this.PsrWarningMsgEnabled = !value && _model.SystemProp.Psr.IsEnabled;
                SetField(ref _runAsAdmin, value);
            }
        }

        public bool PsrWarningMsgEnabled
        {
            get { return _psrWarningMsgEnabled; }
            set { SetField(ref _psrWarningMsgEnabled, value); }
        }

        public bool EirInitWarningMsgEnabled
        {
            get { return _eirInitWarningMsgEnabled; }
            set { SetField(ref _eirInitWarningMsgEnabled, value); }
        }


        public MainModel.SessionStartEnum StartType
        {
            get { return _startType; }
            set
            {
                // model must be update immediately
                _model.SessionStartType = value;
                SetField(ref _startType, value);
            }
        }
        
        public List<MainModel.SessionStartEnum> StartTypesAvailable
        {
            get { return _startTypesAvailable; }
            set { SetField(ref _startTypesAvailable, value); }
        }

        private bool _useCircularLogFile;
        public bool UseCircularLogFile
        {
            // The getter reads the model, so _useCircularLogFile serves only as the SetField
            // target that raises the notification.
            get {  return _model.UseCircularLogFile; }
            set {  _model.UseCircularLogFile = value; SetField(ref _useCircularLogFile, value); }
        }

        /// <summary>
        /// Unlike UseCircularLogFile, the getter returns this cached value. It starts at MFS_1GB
        /// and is not read back from the model.
        /// </summary>
        private MainModel.MaxFileSizeEnum _maxFileSize = MainModel.MaxFileSizeEnum.MFS_1GB;
        public MainModel.MaxFileSizeEnum MaxFileSize
        {
            get { return _maxFileSize; }
            set {  _model.MaxFileSize = value; SetField(ref _maxFileSize, value); }
        }

        private List<MainModel.MaxFileSizeEnum> _maxFileSizesAvailable;
        public List<MainModel.MaxFileSizeEnum> MaxFileSizesAvailable
        {
            get { return _maxFileSizesAvailable; }
            set { SetField(ref _maxFileSizesAvailable, value); }
        }

        #endregion

        #region Commands

        /// <summary>
        /// These commands have public setters and are not assigned anywhere in this class.
        /// </summary>
        public ICommand StartCommand { get; set; }
        public ICommand StopCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand ImportCommand { get; set; }

        #endregion

        #region Icons

        /// <summary>
        /// Static, so the shield image is created once and shared by every instance.
        /// </summary>
        public static ImageSource ShieldIcon { get; } = ShieldUAC.GetImageSource();
      


        public static SvgPath StartTracesIcon { get; } = SvgPathFinder.FindInResources(StartTracesIconResourceName);

        public static SvgPath StopTracesIcon { get; } = SvgPathFinder.FindInResources(StopTracesIconResourceName);


        public static SvgPath SaveIcon { get; } = SvgPathFinder.FindInResources(SaveIconResourceName);

        public static SvgPath ImportIcon { get; } = SvgPathFinder.FindInResources(ImportIconResourceName);

        public static SvgPath WarningIcon { get; } = SvgPathFinder.FindInResources(WarningIconResourceName);

        #endregion
    }
}
