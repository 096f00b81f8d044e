using System.Windows;

namespace Eir.GUI
{
    /// <summary>
    /// Asks the user for a comment on the trace session: OK keeps it, Cancel drops it.
    /// </summary>
    public partial class CommentDialog : Window
    {
        public CommentDialog()
        {
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
