using System;

namespace EirLibrary.Trace
{
    /// <summary>
    /// A trace session step that failed.
    /// </summary>
    public class TraceManagerException : Exception
    {
        public TraceManagerException(string message)
            : base(message)
        {
        }
    }
}
