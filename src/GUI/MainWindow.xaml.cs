/*
 * Code-behind for the main window. It shows a message box for each notification added to the view
 * model and asks the trace controller whether closing may proceed. The Notifications collection is
 * hooked when the DataContext changes, so the DataContext must then be a MainVM with a non-null
 * Notifications collection.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using EirLibrary.Localization;
using EirLibrary.Trace;
using Eir.Tools;
using System.Windows.Controls;
using EirLibrary.Tools;

namespace Eir.GUI
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private TraceManagerController _traceController;

        public MainWindow(TraceManagerController traceController)
        {
            _traceController = traceController;
            InitializeComponent();
            this.DataContextChanged += MainWindow_DataContextChanged;
        }

        private void MainWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
                ((MainVM)this.DataContext).Notifications.CollectionChanged += Notifications_CollectionChanged;
        }

        void Notifications_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only the first item of an Add is shown. Error notifications get the error
                    // icon, and every other type gets the information icon.
                    var lastMessage = e.NewItems.Cast<NotificationVM>().First();
                    MessageBox.Show(lastMessage.Message, Message.Get("windowTitle"), MessageBoxButton.OK, lastMessage.Type == NotificationVM.EType.Error ? MessageBoxImage.Error : MessageBoxImage.Information);
                    break;
            }
        }

        private void window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // OnExit returning false cancels the close and keeps the window open.
            e.Cancel = !_traceController.OnExit();
        }

        public bool ShowConfirmWarning(string question)
        {
            // Returns true only when the user picks Yes; No or dismissing the box gives false.
            return MessageBox.Show(question, Message.Get("windowTitle"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
        }
    }
}
