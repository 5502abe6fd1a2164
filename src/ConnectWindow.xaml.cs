/*
 * Dialog that names a new service for a chosen platform.exe. It proposes the name of the folder
 * holding the executable until the user edits the name, and on OK passes name and path to
 * MainWindow.Connect, which installs the service and reloads the list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Microsoft.Win32;
using System.IO;
using System.ServiceProcess;

namespace installer
{
    public partial class ConnectWindow : Window
    {
        MainWindow Main;
        bool ManualName = false;

        public ConnectWindow(MainWindow main, string path)
        {                        
            Main = main;
            Owner = main;
            InitializeComponent();
            PathBox.Text = path;
            GenerateName();
        }

        private void NameBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ManualName = true;
        }

        public static string Browse(Window parent, string path)
        {
            var d = new OpenFileDialog();
            d.Filter = "Платформа (platform.exe)|platform.exe";
            d.InitialDirectory = path;
            // ShowDialog returns a nullable bool, so both a cancelled dialog (false) and no result
            // (null) give null here.
            if (d.ShowDialog(parent) != true)
                return null;
            return d.FileName;
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            var path = Browse(this, PathBox.Text);
            if (path == null)
                return;
            PathBox.Text = path;
            GenerateName();
        }

        void GenerateName()
        {
            if (ManualName)
                return;
            // The default name is the executable's folder name, so C:\p\app\platform.exe gives
            // app.
            NameBox.Text = System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(PathBox.Text));            
            // Assigning NameBox.Text raises TextChanged and so NameBox_TextChanged, which sets
            // ManualName; clearing it again lets later path changes keep renaming until the user
            // types.
            ManualName = false;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {            
            // If Connect throws, Close is never reached and the dialog stays open.
            Main.Connect(NameBox.Text, PathBox.Text);            
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
