/*
 * Builds the checkbox tree of trace options with product, system and network branches under
 * parentNode. Each node is a PropertiesVM tied to a MainModel flag through a setter and a getter.
 * Most leaves bind straight to a PropertyModel. PSR, retrieve-all, the per-log event log items and
 * netsh use custom setters that also recompute the view model's PSR warning or switch RunAsAdmin
 * on in both model and view model. The event log submenu lists the machine's event logs, and if
 * enumeration fails it keeps only the items added so far.
 */
using System;
using System.Collections.ObjectModel;
using EirLibrary.Localization;
using EirLibrary.Model;
using EirLibrary.Tools;
using static Eir.GUI.PropertiesVM;

namespace Eir.GUI
{
    internal static class PropertiesArborescenceBuilder
    {
        /// <summary>
        /// parentNode becomes the Parent of the three branch nodes. viewModel receives the
        /// RunAsAdmin and PSR warning updates made by the custom setters.
        /// </summary>
        public static ObservableCollection<PropertiesVM> GetPropertiesList(PropertiesVM parentNode, MainModel mainModel, MainVM viewModel)
        {
            var firstLevelList = new ObservableCollection<PropertiesVM>();

            // level 1
            var productTrace = new PropertiesVM(mainModel.ProductProp)
            {
                Name = Message.Get("sesPropTitle"),
                PropertiesList = new ObservableCollection<PropertiesVM>()
            };

            var systemTrace = new PropertiesVM(mainModel.SystemProp)
            {
                Name = Message.Get("sysPropTitle"),
                PropertiesList = new ObservableCollection<PropertiesVM>()
            };

            var networkTrace = new PropertiesVM(mainModel.NetworkProp)
            {
                Name = Message.Get("netPropTitle"),
                PropertiesList = new ObservableCollection<PropertiesVM>()
            };

            // Leaves have a null PropertiesList, so SetIsChecked skips propagating to children for
            // them.
            var productTraceNetwork = new PropertiesVM(mainModel.ProductProp.TraceNetwork)
            {
                Name = Message.Get("networkCheckbox"),
                Parent = productTrace,
                PropertiesList = null
            };

            var productTraceEncryption = new PropertiesVM(mainModel.ProductProp.TraceEncryption)
            {
                Name = Message.Get("encryptionCheckbox"),
                Parent = productTrace,
                PropertiesList = null
            };

            var productTraceSystem = new PropertiesVM(mainModel.ProductProp.TraceSystem)
            {
                Name = Message.Get("systemCheckbox"),
                Parent = productTrace,
                PropertiesList = null
            };

            var productTraceDevice = new PropertiesVM(mainModel.ProductProp.TraceDevice)
            {
                Name = Message.Get("deviceCheckbox"),
                Parent = productTrace,
                PropertiesList = null
            };

            var productTraceLogs = new PropertiesVM(mainModel.ProductProp.Logs)
            {
                Name = Message.Get("sesLogsCheckbox"),
                Parent = productTrace,
                PropertiesList = null,
            };

            productTrace.PropertiesList.Add(productTraceNetwork);
            productTrace.PropertiesList.Add(productTraceEncryption);
            productTrace.PropertiesList.Add(productTraceSystem);
            productTrace.PropertiesList.Add(productTraceDevice);
            productTrace.PropertiesList.Add(productTraceLogs);

            // These assignments run after the children are attached and their Parent is set. Nodes
            // built from a PropertyModel already copied its flag in the constructor, so
            // SetIsChecked returns early and nothing changes when the flag matches.
            productTraceNetwork.IsChecked = mainModel.ProductProp.TraceNetwork.IsEnabled;
            productTraceEncryption.IsChecked = mainModel.ProductProp.TraceEncryption.IsEnabled;
            productTraceSystem.IsChecked = mainModel.ProductProp.TraceSystem.IsEnabled;
            productTraceDevice.IsChecked = mainModel.ProductProp.TraceDevice.IsEnabled;
            productTraceLogs.IsChecked = mainModel.ProductProp.Logs.IsEnabled;

            var systemTraceMsInfo32 = new PropertiesVM(mainModel.SystemProp.MSinfo32)
            {
                Name = Message.Get("msinfo32Checkbox"),
                Parent = systemTrace,
                PropertiesList = null
            };

            // The custom setter also recomputes the PSR warning, which shows when PSR is on and
            // not running as admin. The getter reads the model, so IsChecked reports the model
            // even though the private state starts unchecked.
            var systemTracePsr = new PropertiesVM(value =>
            {
                mainModel.SystemProp.Psr.IsEnabled = value;
                // dynamically update warning popup if needed
                viewModel.PsrWarningMsgEnabled = !viewModel.RunAsAdmin && value;
            }, modelGetter: () => mainModel.SystemProp.Psr.IsEnabled)
            {

                Name = Message.Get("psrCheckbox"),
                Parent = systemTrace,
                PropertiesList = null
            };

            var systemTraceDevices = new PropertiesVM(mainModel.SystemProp.Devices)
            {
                Name = Message.Get("systemDevicesCheckbox"),
                Parent = systemTrace,
                PropertiesList = null
            };

            var eventLogSubmenu = new ObservableCollection<PropertiesVM>();
            // there is *no* link between 'systemEventlogs' checkbor and 'retrieve all' checkbox so specific code is needed
            var systemeventLogs = new PropertiesVM(mainModel.SystemProp.EventLogs)
            {
                Name = Message.Get("eventLogsCheckbox"),
                Parent = systemTrace,
                PropertiesList = null
            };

            // This is the same collection that later receives retrieve-all and the per-log items,
            // so the node sees every item added below.
            systemeventLogs.PropertiesList = eventLogSubmenu;

            // retrieve all event logs
            var systemeventLogsRetrieveAll = new PropertiesVM(val =>
            {
                mainModel.SystemProp.EventLogs.RetrieveAllEnabled = val;
                // Checking retrieve-all forces RunAsAdmin on in both model and view model.
                // Unchecking it leaves RunAsAdmin as it was. The view model setter also clears the
                // PSR warning.
                if (val)
                {
                    // enable retrieve
                    mainModel.RunAsAdmin = true;
                    viewModel.RunAsAdmin = true;
                }
            }, modelGetter: () => mainModel.SystemProp.EventLogs.RetrieveAllEnabled)
            {
                Name = Message.Get("allEventLogsChecked"),
                Parent = systemeventLogs,
                NeedsPrivilege = true
            };

            eventLogSubmenu.Add(systemeventLogsRetrieveAll);

            // Retrieve-all starts unchecked, so a true model flag runs the setter here and
            // switches RunAsAdmin on during the build.
            systemeventLogsRetrieveAll.IsChecked = mainModel.SystemProp.EventLogs.RetrieveAllEnabled;
            
            systemTrace.PropertiesList.Add(systemTraceMsInfo32);
            systemTrace.PropertiesList.Add(systemTracePsr);
            systemTrace.PropertiesList.Add(systemTraceDevices);
            systemTrace.PropertiesList.Add(systemeventLogs);

            try
            {
                // This enumerates the local machine's event logs. Any exception while listing or
                // building items is logged, and items added before the failure stay in the
                // submenu.
                var logList = System.Diagnostics.EventLog.GetEventLogs();
                foreach (var eventLog in logList)
                {
                    // The privilege check runs once per log, and its result is captured by that
                    // log's setter.
                    var isNeededPrivileges = EirLibrary.Trace.Utils.DoesEventLogNeedsPrivilege(eventLog.Log);
                    var item = new PropertiesVM(value =>
                    {
                        if (value)
                        {
                            // A log already in LogsList, as when its state is restored below, is
                            // not added twice.
                            if (!mainModel.SystemProp.EventLogs.LogsList.Contains(eventLog.Log))
                                mainModel.SystemProp.EventLogs.LogsList.Add(eventLog.Log);
                            if (isNeededPrivileges)
                            {
                                mainModel.RunAsAdmin = true;
                                viewModel.RunAsAdmin = true;
                            }
                        } else
                        {
                            // Unchecking only removes the log name; RunAsAdmin is not turned back
                            // off.
                            mainModel.SystemProp.EventLogs.LogsList.Remove(eventLog.Log);
                        }
                    }, modelGetter: () => mainModel.SystemProp.EventLogs.LogsList.Contains(eventLog.Log))
                    {
                        // Log names are shown as-is, not through Message.Get.
                        Name = eventLog.Log,
                        Parent = systemeventLogs,
                        PropertiesList = null,
                        NeedsPrivilege = isNeededPrivileges
                    };
                    eventLogSubmenu.Add(item);
                    // Items start unchecked, so a log already in LogsList runs the setter here.
                    // For a privileged log this also switches RunAsAdmin on.
                    item.IsChecked = mainModel.SystemProp.EventLogs.LogsList.Contains(eventLog.Log);
                }
            }
            catch (Exception ex)
            {
                EirLibrary.Tools.Log.Instance.Add("PropertiesArborescenceBuilder!GetPropertiesList() failed on getting event logs list", ex);
            }

            // MSinfo32 and Devices already hold their flags from the constructor. PSR starts
            // unchecked, so a true flag runs its setter and updates the PSR warning.
            systemTraceMsInfo32.IsChecked = mainModel.SystemProp.MSinfo32.IsEnabled;
            systemTracePsr.IsChecked = mainModel.SystemProp.Psr.IsEnabled;
            systemTraceDevices.IsChecked = mainModel.SystemProp.Devices.IsEnabled;

            var networkTraceIpConfig = new PropertiesVM(mainModel.NetworkProp.IpConfig)
            {
                Name = Message.Get("ipconfigCheckbox"),
                Parent = networkTrace,
                PropertiesList = null
            };

            var networkTraceRoutePrint = new PropertiesVM(mainModel.NetworkProp.RoutePrint)
            {
                Name = Message.Get("routePrintCheckbox"),
                Parent = networkTrace,
                PropertiesList = null,
            };

            
            // there is *no* link between 'netshTrace' checkbor and 'cab file' checkbox so specific code is needed
            var netshSubmenu = new ObservableCollection<PropertiesVM>();
            // Checking netsh forces RunAsAdmin on. With ParentToChildrenPropagation false, the
            // IsChecked setter passes no update to children, so the cab file option keeps its own
            // state.
            var netshTrace = new PropertiesVM(val =>
            {
                mainModel.NetworkProp.NetshTrace.IsEnabled = val;
                if (val)
                {
                    mainModel.RunAsAdmin = true;
                    viewModel.RunAsAdmin = true;
                }
            }, modelGetter: () => mainModel.NetworkProp.NetshTrace.IsEnabled)
            {
                Name = Message.Get("netshTraceCheckbox"),
                Parent = networkTrace,
                PropertiesList = netshSubmenu,
                NeedsPrivilege = true,
                ParentToChildrenPropagation = false
            };
            // With ChildrenToParentPropagation false, toggling the cab file never makes netsh
            // recompute its state from its children.
            var networkTraceCabFile = new PropertiesVM(mainModel.NetworkProp.CabFile)
            {
                Name = Message.Get("cabFileCheckbox"),
                Parent = netshTrace,
                PropertiesList = null,
                ChildrenToParentPropagation = false
            };

            networkTrace.PropertiesList.Add(networkTraceIpConfig);
            networkTrace.PropertiesList.Add(networkTraceRoutePrint);
            networkTrace.PropertiesList.Add(netshTrace);
            netshSubmenu.Add(networkTraceCabFile);
           


            networkTraceIpConfig.IsChecked = mainModel.NetworkProp.IpConfig.IsEnabled;
            networkTraceRoutePrint.IsChecked = mainModel.NetworkProp.RoutePrint.IsEnabled;
            // netsh starts unchecked, so a true model flag runs its setter and turns RunAsAdmin
            // on.
            netshTrace.IsChecked = mainModel.NetworkProp.NetshTrace.IsEnabled;
            networkTraceCabFile.IsChecked = mainModel.NetworkProp.CabFile.IsEnabled;

            // The branches get their Parent only after every child state is restored. Propagation
            // during the build therefore stops at the branch nodes and never reaches parentNode.
            productTrace.Parent = parentNode;
            systemTrace.Parent = parentNode;
            networkTrace.Parent = parentNode;

            // The order added here is the order in which the three branches are listed.
            firstLevelList.Add(productTrace);
            firstLevelList.Add(systemTrace);
            firstLevelList.Add(networkTrace);


            return firstLevelList;
        }
    }
}
