using EirLibrary.Model;
using EirLibrary.SrService;
using EirLibrary.Tools;
using EirLibrary.Trace;
using SrService;
using System.IO;
using System.Linq;
using Xunit;

namespace EirLibrary.Tests
{
    public class TraceSessionTests
    {
        private readonly TracePropertiesController _properties = TracePropertiesController.Instance;

        private static MainModel TickedModel()
        {
            // Circular mode and the 100 MB size are chosen so that both the netsh arguments and
            // the SrService file can be checked for them.
            var model = new MainModel { UseCircularLogFile = true, MaxFileSize = MainModel.MaxFileSizeEnum.MFS_100MB };
            model.SystemProp.Psr.IsEnabled = true;
            model.NetworkProp.NetshTrace.IsEnabled = true;
            model.NetworkProp.CabFile.IsEnabled = true;
            model.ProductProp.TraceNetwork.IsEnabled = true;
            model.ProductProp.Logs.IsEnabled = true;
            return model;
        }

        [Fact]
        public void StartThenStopLeavesEveryTraceInTheResultFolder()
        {
            Assert.True(Directory.Exists(TestPaths.StandInsDir));
            TestPaths.DeleteResultFolder();
            var controller = new TestTraceManagerController(TickedModel());

            // Disposing the host stops its pipe server, so no service is left listening for the
            // tests that follow.
            using (new SrServiceHost())
            {
                controller.Start();
                Assert.True(_properties.IsNetshTraceRunning);
                Assert.Equal(SrResponse.EStatusCode.Success, new SrServiceClient().IsSessionStarted().StatusCode);

                controller.Stop();
                Assert.False(_properties.IsNetshTraceRunning);
                Assert.Equal(SrResponse.EStatusCode.SessionNotStarted, new SrServiceClient().IsSessionStarted().StatusCode);
            }

            var files = Directory.GetFiles(TraceResultController.ResultDirPath).Select(Path.GetFileName).OrderBy(name => name);
            // The SrService files come from the host's StopSession, one per ticked product trace:
            // Logs and TraceNetwork.
            Assert.Equal(new[] { "netsh.cab", "netsh.etl", "psr.zip", "SrService_Logs.txt", "SrService_TraceNetwork.txt" }, files);
            // Here netsh.etl holds the command's arguments, so circular mode and maxsize=100 can
            // be read back from it.
            Assert.Contains("report=yes filemode=circular maxsize=100", File.ReadAllText(Path.Combine(TraceResultController.ResultDirPath, "netsh.etl")));
            Assert.Contains("maximum size 100 MB", File.ReadAllText(Path.Combine(TraceResultController.ResultDirPath, "SrService_Logs.txt")));
        }

        [Fact]
        public void AnAbsentServiceThrows()
        {
            var controller = new TestTraceManagerController(TickedModel());
            Log.Instance.DeleteLogFile();

            // No host runs in this test, so the client's request fails with SrServiceException.
            Assert.Throws<SrServiceException>(() => new SrServiceClient().IsSessionStarted());
            // Clean still runs to its end; the failed SrService stop is only logged, which is why
            // the log file was deleted first.
            controller.Clean();
            Assert.Contains("Can't stop the SrService session", File.ReadAllText(TestPaths.LogFile));
        }

        [Fact]
        public void CleanTraceSessionResetsTheSessionState()
        {
            var controller = new TestTraceManagerController(new MainModel());
            _properties.IsSessionRunning = true;
            _properties.MustStartAtBoot = true;
            _properties.SaveCurrentProperties();
            // Each piece of state a session leaves behind is set, so that Clean can be seen
            // clearing every one of them.
            Utils.RunOnceAtBoot();

            controller.Clean();

            Assert.False(_properties.IsSessionRunning);
            Assert.False(_properties.FlagFileExists);
            Assert.False(_properties.MustStartAtBoot);
            Assert.False(_properties.CurrentConfigFileExists);
            Assert.False(Utils.EirRunOnceRegKeyExists());
            Assert.False(controller.IsRunning);
            Assert.Equal("sessionStateDefault", controller.StateMessageId);
        }

        [Fact]
        public void OnExitSavesTheCurrentPropertiesOfARunningSessionOnly()
        {
            var controller = new TestTraceManagerController(new MainModel());
            _properties.InitializeRegistryKeysWithDefaultValues();
            _properties.DeleteCurrentPropertiesFile();

            // With no session running or due at boot, exit succeeds without writing the
            // current-properties file.
            Assert.True(controller.OnExit());
            Assert.False(_properties.CurrentConfigFileExists);

            // A session due at boot is enough for exit to save the properties.
            _properties.MustStartAtBoot = true;
            Assert.True(controller.OnExit());
            Assert.True(_properties.CurrentConfigFileExists);

            _properties.InitializeRegistryKeysWithDefaultValues();
            _properties.DeleteCurrentPropertiesFile();
        }

        [Fact]
        public void AdminAndServiceRulesFollowTheTickedItems()
        {
            var model = new MainModel();
            var controller = new TestTraceManagerController(model);
            Assert.False(controller.NeedsAdmin);
            Assert.False(controller.NeedsSrService);

            model.ProductProp.TraceDevice.IsEnabled = true;
            Assert.True(controller.NeedsSrService);

            // Retrieving all event logs needs no admin until the event-log item itself is ticked.
            model.SystemProp.EventLogs.RetrieveAllEnabled = true;
            Assert.False(controller.NeedsAdmin);
            model.SystemProp.EventLogs.IsEnabled = true;
            Assert.True(controller.NeedsAdmin);

            model.SystemProp.EventLogs.IsEnabled = false;
            model.NetworkProp.NetshTrace.IsEnabled = true;
            Assert.True(controller.NeedsAdmin);
        }
    }
}
