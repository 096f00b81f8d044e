using System;
using System.IO;

namespace EirLibrary.Tests
{
    /// <summary>Where Eir keeps its data on this machine.</summary>
    internal static class TestPaths
    {
        public static readonly string DataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Eir");
        public static readonly string LogFile = Path.Combine(DataDir, "Eir.log");
    }
}
