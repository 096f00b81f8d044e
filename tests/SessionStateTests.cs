/*
 * Checks that the controller's session flags are kept under the user's Software\Eir registry key
 * and in a flag file, and that resetting to defaults clears them all. Also checks that the RunOnce
 * value written by Utils can be seen and then removed.
 */
using EirLibrary.Trace;
using Microsoft.Win32;
using Xunit;

namespace EirLibrary.Tests
{
    public class SessionStateTests
    {
        private readonly TracePropertiesController _controller = TracePropertiesController.Instance;

        [Fact]
        public void SessionFlagsAndFlagFileAreSetThenCleared()
        {
            _controller.IsSessionRunning = true;
            _controller.MustStartAtBoot = true;
            _controller.IsNetshTraceRunning = true;

            Assert.True(_controller.FlagFileExists);
            Assert.True(_controller.IsSessionRunning);
            Assert.True(_controller.MustStartAtBoot);
            // Setting MustStartAtBoot alone does not make DidStartAtBoot true.
            Assert.False(_controller.DidStartAtBoot);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Eir"))
            {
                // Flags are stored as DWORD values, so a true flag reads back as the integer 1.
                Assert.Equal(RegistryValueKind.DWord, key.GetValueKind("IsSessionRunning"));
                Assert.Equal(1, key.GetValue("IsNetshTraceRunning"));
            }

            _controller.InitializeRegistryKeysWithDefaultValues();

            Assert.False(_controller.FlagFileExists);
            Assert.False(_controller.IsSessionRunning);
            Assert.False(_controller.MustStartAtBoot);
            Assert.False(_controller.IsNetshTraceRunning);
        }

        [Fact]
        public void RunOnceIsSetSeenAndRemoved()
        {
            Utils.RunOnceAtBoot();
            Assert.True(Utils.EirRunOnceRegKeyExists());

            Utils.DeleteRunOnceAtBoot();
            Assert.False(Utils.EirRunOnceRegKeyExists());
        }
    }
}
