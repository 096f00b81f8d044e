/*
 * Maps each message id to the English text shown in Eir's window, dialogs and notifications.
 * Callers pass ids such as "sessionStateDefault" or "userMsgResultSaved", and Get turns them into
 * text. The table is built once, when the class is first used, and nothing writes to it
 * afterwards. An id with no entry comes back unchanged, so a missing text shows up on screen as
 * its id instead of failing.
 */
using System.Collections.Generic;

namespace EirLibrary.Localization
{
    /// <summary>
    /// Message table: every text shown by Eir, by its id.
    /// </summary>
    public static class Message
    {
        /// <summary>
        /// The collection initializer calls Add for each pair, so a repeated id would throw when
        /// the class is first used, and every later access would then fail with a
        /// TypeInitializationException. Lookups use the default string comparer, so ids are case
        /// sensitive: "buttonok" finds nothing. Texts with escaped quotes, such as psrWarningMsg,
        /// show plain quotes to the user.
        /// </summary>
        private static readonly Dictionary<string, string> Messages = new Dictionary<string, string>
        {
            // Window and dialogs
            { "windowTitle", "Eir" },
            { "FileDialog_EconfFile", "Eir properties (*.econf)" },
            { "FileDialog_ZipFile", "Zip archive (*.zip)" },
            { "FileDialog_AllFiles", "All files (*.*)" },
            { "commentDialogTitle", "Comment" },
            { "commentDialogText", "Describe what happened during the trace session:" },
            { "buttonOk", "OK" },
            { "buttonCancel", "Cancel" },

            // Main window
            { "propertiesTitle", "Traces to collect" },
            { "startTypeLabel", "Start" },
            { "runAsAdminCheckbox", "Run as administrator" },
            { "circularLogFileCheckbox", "Circular log file" },
            { "maxFileSizeLabel", "Maximum file size" },
            { "startButton", "Start" },
            { "stopButton", "Stop" },
            { "saveButton", "Save" },
            { "importButton", "Import" },
            { "psrWarningMsg", "The Problem Steps Recorder only records the applications run with the same rights: tick \"Run as administrator\" to record them all." },
            { "eirInitWarningMsg", "Eir could not reach SrService or resume the previous session: see Eir.log." },
            { "megabyteUnit", "MB" },
            { "gigabyteUnit", "GB" },

            // Properties tree
            { "sesPropTitle", "Product traces" },
            { "networkCheckbox", "Network" },
            { "encryptionCheckbox", "Encryption" },
            { "systemCheckbox", "System" },
            { "deviceCheckbox", "Devices" },
            { "sesLogsCheckbox", "Logs" },
            { "sysPropTitle", "System" },
            { "msinfo32Checkbox", "System information (msinfo32)" },
            { "psrCheckbox", "Problem Steps Recorder" },
            { "systemDevicesCheckbox", "Device list" },
            { "eventLogsCheckbox", "Event logs" },
            { "allEventLogsChecked", "All event logs" },
            { "netPropTitle", "Network" },
            { "ipconfigCheckbox", "IP configuration (ipconfig /all)" },
            { "routePrintCheckbox", "Routing table (route print)" },
            { "netshTraceCheckbox", "Network capture (netsh trace)" },
            { "cabFileCheckbox", "Cab report" },

            // Session start types and states
            { "sessionStartNow", "Now" },
            { "sessionStartBoot", "At next boot" },
            { "sessionStartNowAndBoot", "Now and at next boot" },
            { "sessionStateDefault", "No trace session running." },
            { "sessionStateRunning", "Trace session running." },
            { "sessionStateBootStart", "The trace session will start at next boot." },
            { "sessionStateRunningInOtherSession", "A trace session is already running in another session or tool." },

            // Notifications
            { "userMsgWarningLoadDefault", "A trace session is running: the properties file given is ignored and the session's properties are loaded." },
            { "msgBoxPropLoadFail", "The properties file could not be loaded." },
            { "userMsgPropLoadFail", "The properties file could not be loaded." },
            { "userMsgPropSaveFail", "The properties could not be saved." },
            { "warningMsgShouldRunAsAdmin", "These properties need administrator rights: tick \"Run as administrator\"." },
            { "userMsgWarningPsrBootAndNow", "The Problem Steps Recorder can't be started at next boot: it only records this session." },
            { "userMsgWillStartAtBoot", "The trace session will start at next boot." },
            { "userMsgWillStartAtBootCanceled", "The trace session at next boot is canceled." },
            { "userMsgStartError", "The trace session could not be started: see Eir.log." },
            { "userMsgStopError", "The trace session could not be stopped properly: see Eir.log." },
            { "userMsgPrivilegeElevationError", "Eir could not restart as administrator." },
            { "userMsgResultSaved", "The trace session result is saved." },
            { "userMsgResultNotSaved", "The trace session result is not saved: it stays in Eir's result folder." },
            { "userMsgResultSaveError", "The trace session result could not be saved: see Eir.log." },
        };

        /// <summary>
        /// The text of a message; an unknown id gives itself.
        /// </summary>
        public static string Get(string id)
        {
            // Receives the text when TryGetValue finds the id; its value is not read otherwise.
            string message;
            // TryGetValue throws on a null key, so null is checked first and Get(null) returns
            // null. Traced: Get("buttonOk") finds "OK", while Get("buttonOK") misses on the
            // capital K and returns "buttonOK" itself, which is then shown as the text.
            return id != null && Messages.TryGetValue(id, out message) ? message : id;
        }
    }
}
