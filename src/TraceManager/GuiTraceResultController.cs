/*
 * Supplies the GUI steps of trace finalisation for the base result controller. It provides a
 * comment dialog whose text is written into the result directory, a save dialog that chooses the
 * zip destination, and notifications added to the MainVM collection. The manager controller builds
 * a new instance for each finalisation, passing the model and view model it uses.
 */
using EirLibrary.Localization;
using EirLibrary.Model;
using EirLibrary.Trace;
using EirLibrary.Tools;
using System;
using System.IO;
using System.IO.Compression;
using System.Windows;

namespace Eir.TraceManager
{
    /// <summary>
    /// GUI for end of trace :
    ///   * ask a comment
    ///   * zip result with path from GUI
    ///   * notify user
    /// </summary>
    internal class GuiTraceResultController : TraceResultController
    {
        #region members
        private Eir.GUI.MainVM _viewModel;
        #endregion // members

        #region constructor
        public GuiTraceResultController(MainModel model, Eir.GUI.MainVM viewModel)
            : base(model)
        {
            this._viewModel = viewModel;
        }
        #endregion // constructor

        #region methods
        protected override void AskForComment()
        {
            // A cancelled dialog or a blank comment writes no comment file. Any failure, including
            // the file write, is only logged and not rethrown.
            try
            {
                string comment = "";

                // Let's do it the way users already know
                GUI.CommentDialog commentDlg = new GUI.CommentDialog();

                System.Nullable<bool> result = commentDlg.ShowDialog();
                if (result == true)
                {
                    comment = commentDlg.Comment.Text;
                }

                string userCommentFilePath = Path.Combine(ResultDirPath, CommentFileName);

                if (!string.IsNullOrWhiteSpace(comment))
                {
                    File.WriteAllText(userCommentFilePath, comment);
                }
            }
            catch (Exception e)
            {
                Log.Instance.Add("An error occured while asking the user comment !", e);
            }
        }
        protected override string ZipAndSaveResult(string zipFilePath)
        {
            // With no path given, the user picks one; cancelling returns null and no zip is
            // created.
            if (String.IsNullOrEmpty(zipFilePath))
            {
                // Create SaveFileDialog
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();

                // Set filter for file extension and default file extension 
                saveFileDialog.FileName = ResultFileName;
                saveFileDialog.DefaultExt = "zip";
                saveFileDialog.Filter = $"{Message.Get("FileDialog_ZipFile")}|*.zip|{Message.Get("FileDialog_AllFiles")}|*.*";

                // Display save file dialog box
                Nullable<bool> result = saveFileDialog.ShowDialog();
                if (result != true)
                {
                    return null;
                }
                zipFilePath = saveFileDialog.FileName;
            }
            // The existing file is deleted first because ZipFile.CreateFromDirectory throws when
            // the destination exists. With includeBaseDirectory false, the directory's contents go
            // in without the folder itself.
            if (File.Exists(zipFilePath))
            {
                File.Delete(zipFilePath);
            }
            ZipFile.CreateFromDirectory(ResultDirPath, zipFilePath, CompressionLevel.Optimal, false);

            return zipFilePath;
        }

        protected override void ShowNotification(string messageId, Log.Level level)
        {
            // Only Error maps to an error notification; every other level is shown as information.
            Eir.GUI.NotificationVM.EType messageType = (level == Log.Level.Error) ? 
                Eir.GUI.NotificationVM.EType.Error : Eir.GUI.NotificationVM.EType.Information;
            _viewModel.Notifications.Add(new Eir.GUI.NotificationVM(messageType, Message.Get(messageId)));
        }
        #endregion // methods
    }
}
