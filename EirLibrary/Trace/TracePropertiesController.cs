/*
 * Keeps the trace session state that must outlive the process, through one shared instance. Each
 * flag property stores a DWORD named after itself under HKCU\Software\Eir, so the flags are per
 * user. IsSessionRunning also writes or deletes a machine-wide flag file holding the user name.
 * The properties files are MainModel serialized as XML, so MainModel must be set before any save
 * or load.
 */
using EirLibrary.Model;
using EirLibrary.Tools;
using Microsoft.Win32;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace EirLibrary.Trace
{
    /// <summary>
    /// Trace session state that outlives the process: flags under HKCU\Software\Eir, the flag
    /// file that tells other sessions and tools a trace runs, and the properties files.
    /// </summary>
    public class TracePropertiesController
    {
        private const string RegistryKeyPath = @"Software\Eir";
        /// <summary>
        /// Lives under CommonApplicationData, so every user on the machine sees it, unlike the HKCU
        /// flags.
        /// </summary>
        private static readonly string FlagFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Eir", "TraceSessionRunning.flag");
        /// <summary>
        /// Kept beside Eir.log; OnExit saves it while a session runs or waits for boot, and
        /// CleanTraceSession deletes it.
        /// </summary>
        private static readonly string CurrentPropertiesFilePath = Path.Combine(Log.DataDirPath, "CurrentProperties.econf");

        public static TracePropertiesController Instance { get; } = new TracePropertiesController();

        /// <summary>The model that loading fills, set by the caller.</summary>
        public MainModel MainModel { get; set; }

        public bool IsConnectedToSrService { get; set; }

        private TracePropertiesController()
        {
        }

        #region registry flags
        /// <summary>Also creates or deletes the flag file.</summary>
        public bool IsSessionRunning
        {
            get { return GetFlag(); }
            set
            {
                // The registry value is written first, so if the file step then throws, the flag
                // is already changed and the exception reaches the caller.
                SetFlag(value);
                if (value)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(FlagFilePath));
                    File.WriteAllText(FlagFilePath, Environment.UserName);
                }
                else
                {
                    // A missing file is no error for File.Delete, but a missing Eir folder under
                    // CommonApplicationData makes it throw DirectoryNotFoundException.
                    File.Delete(FlagFilePath);
                }
            }
        }
        /// <summary>
        /// True for a session started by any user, since the file is machine-wide, while
        /// IsSessionRunning reads only this user's registry.
        /// </summary>
        public bool FlagFileExists
        {
            get { return File.Exists(FlagFilePath); }
        }
        /// <summary>
        /// The getter and the setter each pass their own property name, so this flag is the
        /// registry value "MustStartAtBoot".
        /// </summary>
        public bool MustStartAtBoot
        {
            get { return GetFlag(); }
            set { SetFlag(value); }
        }
        public bool DidStartAtBoot
        {
            get { return GetFlag(); }
            set { SetFlag(value); }
        }
        public bool MustStartAtProcessLaunch
        {
            get { return GetFlag(); }
            set { SetFlag(value); }
        }
        public bool IsPerformingPrivilegeElevation
        {
            get { return GetFlag(); }
            set { SetFlag(value); }
        }
        public bool IsNetshTraceRunning
        {
            get { return GetFlag(); }
            set { SetFlag(value); }
        }

        public void InitializeRegistryKeysWithDefaultValues()
        {
            // IsSessionRunning is reset first and also deletes the flag file; if that throws, the
            // five flags below keep their values.
            IsSessionRunning = false;
            MustStartAtBoot = false;
            DidStartAtBoot = false;
            MustStartAtProcessLaunch = false;
            IsPerformingPrivilegeElevation = false;
            IsNetshTraceRunning = false;
        }

        /// <summary>
        /// CallerMemberName fills name with the calling property's name. A missing key or value
        /// reads as 0, so a never-set flag is false.
        /// </summary>
        private static bool GetFlag([CallerMemberName] string name = null)
        {
            // OpenSubKey returns null when the key does not exist yet, hence the null-conditional
            // read.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath))
            {
                return Convert.ToInt32(key?.GetValue(name) ?? 0) != 0;
            }
        }

        /// <summary>
        /// CreateSubKey opens the key with write access, creating it on first use.
        /// </summary>
        private static void SetFlag(bool value, [CallerMemberName] string name = null)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryKeyPath))
            {
                key.SetValue(name, value ? 1 : 0, RegistryValueKind.DWord);
            }
        }
        #endregion // registry flags

        #region properties files
        public bool CurrentConfigFileExists
        {
            get { return File.Exists(CurrentPropertiesFilePath); }
        }

        public bool SaveProperties(string path)
        {
            try
            {
                using (var stream = File.Create(path))
                {
                    new XmlSerializer(typeof(MainModel)).Serialize(stream, MainModel);
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Instance.Add($"TracePropertiesController!SaveProperties() : can't save {path}", e);
                return false;
            }
        }

        /// <summary>
        /// Fills MainModel, the same instance, from the file; false when the file can't be read.
        /// </summary>
        public bool LoadProperties(string path)
        {
            try
            {
                MainModel loaded;
                using (var stream = File.OpenRead(path))
                {
                    // Deserializing into a separate object first means a file that fails to read
                    // leaves MainModel untouched.
                    loaded = (MainModel)new XmlSerializer(typeof(MainModel)).Deserialize(stream);
                }
                // Copies each public property onto the existing MainModel, so holders of that
                // instance see the new values. Its children are swapped, though: a reference kept
                // to the old ProductProp still holds the old ticks.
                foreach (var property in typeof(MainModel).GetProperties())
                {
                    property.SetValue(MainModel, property.GetValue(loaded));
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Instance.Add($"TracePropertiesController!LoadProperties() : can't load {path}", e);
                return false;
            }
        }

        /// <summary>
        /// Loads the current properties file when there is one; else the model keeps its values.
        /// </summary>
        public void LoadProperties()
        {
            // The bool result is dropped here; a failed load is only logged, and the model keeps
            // its values.
            if (CurrentConfigFileExists)
            {
                LoadProperties(CurrentPropertiesFilePath);
            }
        }

        public bool SaveCurrentProperties()
        {
            // SaveProperties does not create folders, and File.Create fails without one, so the
            // data folder is made first.
            Directory.CreateDirectory(Log.DataDirPath);
            return SaveProperties(CurrentPropertiesFilePath);
        }

        public void DeleteCurrentPropertiesFile()
        {
            File.Delete(CurrentPropertiesFilePath);
        }
        #endregion // properties files
    }
}
