using System;

namespace EirLibrary.SrService
{
    /// <summary>
    /// SrService could not be reached.
    /// </summary>
    public class SrServiceException : Exception
    {
        public SrServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
