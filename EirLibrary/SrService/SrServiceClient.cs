using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;

namespace EirLibrary.SrService
{
    /// <summary>
    /// Client of the product's service SrService, over the local named pipe "SrService": one
    /// request line (the request's name and its arguments, tab separated), one reply line (the
    /// status name).
    /// </summary>
    public class SrServiceClient
    {
        public const string PipeName = "SrService";
        private const int ConnectTimeoutMs = 2000;

        /// <summary>Success when a session runs, WillStartAtBoot, or SessionNotStarted.</summary>
        public SrResponse IsSessionStarted()
        {
            return Send("IsSessionStarted");
        }

        /// <summary>
        /// Starts the session of the given product traces now, at next boot, or both; the
        /// service writes its traces into the result folder.
        /// </summary>
        public SrResponse StartSession(string resultDirPath, IEnumerable<string> traces, bool useCircularLogFile, int maxFileSizeMB, bool atBoot, bool now)
        {
            return Send("StartSession", resultDirPath, string.Join(",", traces), useCircularLogFile, maxFileSizeMB, atBoot, now);
        }

        public SrResponse StopSession()
        {
            return Send("StopSession");
        }

        /// <summary>
        /// Null when the service gives no reply; SrServiceException when it can't be reached.
        /// </summary>
        private static SrResponse Send(params object[] request)
        {
            try
            {
                using (var pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut))
                {
                    pipe.Connect(ConnectTimeoutMs);
                    var writer = new StreamWriter(pipe) { AutoFlush = true };
                    writer.WriteLine(string.Join("\t", request));
                    SrResponse.EStatusCode statusCode;
                    if (!Enum.TryParse(new StreamReader(pipe).ReadLine(), out statusCode))
                    {
                        return null;
                    }
                    return new SrResponse { StatusCode = statusCode };
                }
            }
            catch (Exception e) when (e is TimeoutException || e is IOException)
            {
                throw new SrServiceException($"SrServiceClient : can't exchange with SrService over the pipe {PipeName}.", e);
            }
        }
    }
}
