using EirLibrary.Tools;
using System.IO;

namespace EirLibrary.Trace
{
    /// <summary>
    /// End of a trace session: the result folder.
    /// </summary>
    public abstract class TraceResultController
    {
        /// <summary>The folder that the trace session fills.</summary>
        public static string ResultDirPath { get; } = Path.Combine(Log.DataDirPath, "Result");
    }
}
