using EirLibrary.Model;
using EirLibrary.Tools;
using EirLibrary.Trace;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace EirLibrary.Tests
{
    public class TraceResultTests
    {
        private static MainModel ModelWithResultFolder()
        {
            TestPaths.DeleteResultFolder();
            Directory.CreateDirectory(TraceResultController.ResultDirPath);
            File.WriteAllText(Path.Combine(TraceResultController.ResultDirPath, "psr.zip"), "steps");
            // This logged line later proves that Eir.log is copied into the zip.
            Log.Instance.Add("session stopped", Log.Level.Info);
            return new MainModel();
        }

        private static string TempZipPath()
        {
            // A GUID name keeps each zip path unique, so ZipFile.CreateFromDirectory never meets
            // an existing file.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
        }

        [Fact]
        public void FinalizeZipsTheTickedItemsTheCommentAndTheLog()
        {
            Assert.True(Directory.Exists(TestPaths.StandInsDir));
            MainModel model = ModelWithResultFolder();
            model.SystemProp.MSinfo32.IsEnabled = true;
            model.SystemProp.Devices.IsEnabled = true;
            model.SystemProp.EventLogs.IsEnabled = true;
            model.SystemProp.EventLogs.LogsList.Add("Windows PowerShell");
            model.NetworkProp.IpConfig.IsEnabled = true;
            model.NetworkProp.RoutePrint.IsEnabled = true;
            var controller = new TestTraceResultController(model, "It froze at noon.");
            string zipPath = TempZipPath();

            controller.FinalizeTraceSession(zipPath);

            Assert.Equal(new[] { "userMsgResultSaved" }, controller.Notifications);
            // Once the zip is saved, the result folder is deleted.
            Assert.False(Directory.Exists(TraceResultController.ResultDirPath));
            using (ZipArchive zip = ZipFile.OpenRead(zipPath))
            {
                // Sorted ordinally, upper-case names come before lower-case ones, so Eir.log and
                // Windows PowerShell.evtx lead; the ticked event log gives one .evtx file named
                // after the log.
                Assert.Equal(new[] { "Eir.log", "Windows PowerShell.evtx", "comment.txt", "devices.txt", "ipconfig.txt", "msinfo32.txt", "psr.zip", "route.txt" },
                             zip.Entries.Select(entry => entry.Name).OrderBy(name => name, StringComparer.Ordinal));
                using (var reader = new StreamReader(zip.GetEntry("comment.txt").Open()))
                {
                    Assert.Equal("It froze at noon.", reader.ReadToEnd());
                }
                using (var reader = new StreamReader(zip.GetEntry("Eir.log").Open()))
                {
                    Assert.Contains("session stopped", reader.ReadToEnd());
                }
            }
            File.Delete(zipPath);
        }

        [Fact]
        public void AnItemWhoseCommandIsMissingIsSkippedAndTheOthersKept()
        {
            MainModel model = ModelWithResultFolder();
            model.SystemProp.MSinfo32.IsEnabled = true;
            model.NetworkProp.RoutePrint.IsEnabled = true;
            string path = Environment.GetEnvironmentVariable("PATH");
            string zipPath = TempZipPath();
            try
            {
                // Only the route stand-in is found.
                string onlyRoute = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
                File.Copy(Path.Combine(TestPaths.StandInsDir, "route"), Path.Combine(onlyRoute, "route"));
                Environment.SetEnvironmentVariable("PATH", onlyRoute + Path.PathSeparator + path.Replace(TestPaths.StandInsDir, ""));

                new TestTraceResultController(model).FinalizeTraceSession(zipPath);
            }
            finally
            {
                // PATH is restored in finally because the other tests read it from the shared
                // process environment.
                Environment.SetEnvironmentVariable("PATH", path);
            }

            using (ZipArchive zip = ZipFile.OpenRead(zipPath))
            {
                Assert.NotNull(zip.GetEntry("route.txt"));
                Assert.Null(zip.GetEntry("msinfo32.txt"));
                using (var reader = new StreamReader(zip.GetEntry("Eir.log").Open()))
                {
                    Assert.Contains("Can't collect the msinfo32 report", reader.ReadToEnd());
                }
            }
            File.Delete(zipPath);
        }

        [Fact]
        public void WithoutAResultFolderNothingIsAsked()
        {
            TestPaths.DeleteResultFolder();
            var controller = new TestTraceResultController(new MainModel());

            controller.FinalizeTraceSession(TempZipPath());

            // With no result folder there is nothing to finalize, so the comment dialog is never
            // raised.
            Assert.False(controller.CommentAsked);
            Assert.Empty(controller.Notifications);
        }

        [Fact]
        public void ACancelledSaveKeepsTheResultFolder()
        {
            var controller = new TestTraceResultController(ModelWithResultFolder());

            // Called without a zip path, the save counts as cancelled.
            controller.FinalizeTraceSession();

            Assert.Equal(new[] { "userMsgResultNotSaved" }, controller.Notifications);
            Assert.True(File.Exists(Path.Combine(TraceResultController.ResultDirPath, "psr.zip")));
        }
    }
}
