using EirLibrary.Model;
using EirLibrary.Tools;
using EirLibrary.Trace;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace EirLibrary.Tests
{
    /// <summary>
    /// Stands for the GUI's result controller: the user's comment is given, the zip goes where
    /// FinalizeTraceSession is told (nowhere: the user cancels), notifications are kept.
    /// </summary>
    internal class TestTraceResultController : TraceResultController
    {
        private readonly string _comment;

        public TestTraceResultController(MainModel model, string comment = null)
            : base(model)
        {
            _comment = comment;
        }

        public bool CommentAsked { get; private set; }
        public List<string> Notifications { get; } = new List<string>();

        protected override void AskForComment()
        {
            CommentAsked = true;
            File.WriteAllText(Path.Combine(ResultDirPath, CommentFileName), _comment);
        }

        protected override string ZipAndSaveResult(string zipFilePath)
        {
            if (zipFilePath == null)
            {
                return null;
            }
            ZipFile.CreateFromDirectory(ResultDirPath, zipFilePath);
            return zipFilePath;
        }

        protected override void ShowNotification(string messageId, Log.Level level)
        {
            Notifications.Add(messageId);
        }
    }
}
