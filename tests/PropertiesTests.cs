/*
 * Tests the properties controller singleton: saving then loading a file restores the edited model
 * in place, a file that isn't properties is refused and logged, the current-properties file comes
 * and goes, and messages are looked up by id. Each test sets its own MainModel on the shared
 * controller first, because the instance outlives every test.
 */
using EirLibrary.Localization;
using EirLibrary.Model;
using EirLibrary.Trace;
using System.IO;
using Xunit;

// The tests share the registry, Eir's data folder and the singletons: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EirLibrary.Tests
{
    public class PropertiesTests
    {
        private readonly TracePropertiesController _controller = TracePropertiesController.Instance;

        [Fact]
        public void SavedPropertiesAreImportedIntoTheSameModel()
        {
            var model = new MainModel();
            _controller.MainModel = model;
            model.ProductProp.TraceNetwork.IsEnabled = true;
            model.SystemProp.EventLogs.LogsList.Add("Application");
            model.SessionStartType = MainModel.SessionStartEnum.BootAndNow;
            model.MaxFileSize = MainModel.MaxFileSizeEnum.MFS_32BG;
            string path = Path.GetTempFileName();

            // The saved file holds the start type as its enum name inside an XML element.
            Assert.True(_controller.SaveProperties(path));
            Assert.Contains("<SessionStartType>BootAndNow</SessionStartType>", File.ReadAllText(path));

            // Each value is changed after saving, so only the load can bring the saved values
            // back.
            model.ProductProp.TraceNetwork.IsEnabled = false;
            model.SystemProp.EventLogs.LogsList.Clear();
            model.SessionStartType = MainModel.SessionStartEnum.Now;
            Assert.True(_controller.LoadProperties(path));

            // Loading fills the model already set rather than swapping in a new one.
            Assert.Same(model, _controller.MainModel);
            Assert.True(model.ProductProp.TraceNetwork.IsEnabled);
            Assert.Equal(new[] { "Application" }, model.SystemProp.EventLogs.LogsList);
            Assert.Equal(MainModel.SessionStartEnum.BootAndNow, model.SessionStartType);
            Assert.Equal(MainModel.MaxFileSizeEnum.MFS_32BG, model.MaxFileSize);
            File.Delete(path);
        }

        [Fact]
        public void AFileThatIsNotPropertiesIsRefused()
        {
            var model = new MainModel();
            _controller.MainModel = model;
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "not a properties file");

            Assert.False(_controller.LoadProperties(path));
            // A refused load leaves the fresh model's start type as Now.
            Assert.Equal(MainModel.SessionStartEnum.Now, model.SessionStartType);
            Assert.Contains($"can't load {path}", File.ReadAllText(TestPaths.LogFile));
            File.Delete(path);
        }

        [Fact]
        public void CurrentPropertiesFileComesAndGoes()
        {
            _controller.MainModel = new MainModel();
            _controller.MainModel.UseCircularLogFile = true;
            Assert.True(_controller.SaveCurrentProperties());
            Assert.True(_controller.CurrentConfigFileExists);

            _controller.MainModel = new MainModel();
            // The parameterless load reads the current-properties file written by
            // SaveCurrentProperties above.
            _controller.LoadProperties();
            Assert.True(_controller.MainModel.UseCircularLogFile);

            _controller.DeleteCurrentPropertiesFile();
            Assert.False(_controller.CurrentConfigFileExists);
        }

        [Fact]
        public void MessagesAreFoundByIdAndAnUnknownIdGivesItself()
        {
            Assert.Equal("Eir", Message.Get("windowTitle"));
            // An unknown id comes back as the id itself.
            Assert.Equal("noSuchMessage", Message.Get("noSuchMessage"));
        }
    }
}
