// Stand-in for the product's service SrService, which can't be had here. It serves the local
// named pipe "SrService" as Eir's client expects (one request line, one reply line with the
// status name), keeps the session state from the requests it gets, and at StopSession writes
// one file per ticked product trace into the result folder it was given.
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;

namespace SrService
{
    public class SrServiceHost : IDisposable
    {
        private const string PipeName = "SrService";

        private enum EState
        {
            NotStarted,
            Started,
            WillStartAtBoot
        }

        private readonly Thread _thread;
        private volatile bool _stopping;
        private EState _state = EState.NotStarted;
        /// <summary>The StartSession request: name, result folder, traces, circular, max size, at boot, now.</summary>
        private string[] _session;
        private DateTime _startedAt;

        public static void Main()
        {
            new SrServiceHost();
            Console.WriteLine($"SrService stand-in serving the pipe {PipeName}; Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts serving on a background thread.</summary>
        public SrServiceHost()
        {
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>Stops serving: a last connection wakes the waiting server up.</summary>
        public void Dispose()
        {
            _stopping = true;
            using (var pipe = new NamedPipeClientStream(".", PipeName))
            {
                pipe.Connect(2000);
            }
            _thread.Join();
        }

        private void Serve()
        {
            // The next server instance is made before the current one closes, so that a client
            // never finds the pipe gone between two requests.
            NamedPipeServerStream server = NewServer();
            while (!_stopping)
            {
                server.WaitForConnection();
                using (NamedPipeServerStream pipe = server)
                {
                    server = NewServer();
                    try
                    {
                        string request = new StreamReader(pipe).ReadLine();
                        if (request != null)
                        {
                            new StreamWriter(pipe) { AutoFlush = true }.WriteLine(Handle(request.Split('\t')));
                        }
                    }
                    catch (IOException e)
                    {
                        Console.Error.WriteLine($"SrService stand-in: {e.Message}");
                    }
                }
            }
            server.Dispose();
        }

        private static NamedPipeServerStream NewServer()
        {
            return new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
        }

        private string Handle(string[] request)
        {
            switch (request[0])
            {
                case "IsSessionStarted":
                    return _state == EState.Started ? "Success" : _state == EState.WillStartAtBoot ? "WillStartAtBoot" : "SessionNotStarted";
                case "StartSession":
                    bool atBoot = bool.Parse(request[5]), now = bool.Parse(request[6]);
                    if (_state == EState.Started || !(atBoot || now))
                    {
                        return "Error";
                    }
                    _session = request;
                    _startedAt = DateTime.Now;
                    _state = now ? EState.Started : EState.WillStartAtBoot;
                    return now ? "Success" : "WillStartAtBoot";
                case "StopSession":
                    if (_state == EState.NotStarted)
                    {
                        return "SessionNotStarted";
                    }
                    if (_state == EState.Started)
                    {
                        WriteTraces();
                    }
                    _state = EState.NotStarted;
                    return "Success";
                default:
                    return "Error";
            }
        }

        private void WriteTraces()
        {
            foreach (string trace in _session[2].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                File.WriteAllText(Path.Combine(_session[1], $"SrService_{trace}.txt"),
                    $"Trace {trace}, circular log file {_session[3]}, maximum size {_session[4]} MB, at boot {_session[5]}: started {_startedAt:o}, stopped {DateTime.Now:o}{Environment.NewLine}");
            }
        }
    }
}
