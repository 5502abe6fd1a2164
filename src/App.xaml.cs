using System.Windows;
using System.Windows.Threading;

namespace installer
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Shows the message of an exception that a handler threw, such as "Не выбрана служба", and
        /// keeps the program running.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.Message, "Службы платформы", MessageBoxButton.OK, MessageBoxImage.Error);
            e.Handled = true;
        }
    }
}
