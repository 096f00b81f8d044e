using EirLibrary.Trace;
using System;
using System.IO;

namespace EirLibrary.Tests
{
    /// <summary>Where Eir keeps its data on this machine, and the command stand-ins.</summary>
    internal static class TestPaths
    {
        public static readonly string DataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Eir");
        public static readonly string LogFile = Path.Combine(DataDir, "Eir.log");
        public static readonly string StandInsDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "bin"));

        static TestPaths()
        {
            // The stand-ins of psr, netsh and the other commands come first, as on a machine
            // without them.
            Environment.SetEnvironmentVariable("PATH", StandInsDir + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        /// <summary>Starts a test with no result folder left by another.</summary>
        public static void DeleteResultFolder()
        {
            if (Directory.Exists(TraceResultController.ResultDirPath))
            {
                Directory.Delete(TraceResultController.ResultDirPath, true);
            }
        }
    }
}
