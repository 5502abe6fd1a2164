/*
 * Main window listing the platform services that Services finds, with a one-second timer
 * refreshing each listed service's status text. The connect action runs Browse, then
 * ConnectWindow, which calls back into Connect to install, reload and select the new service.
 * Disconnect, Start and Stop act on the selected service, and the menu items reuse the button
 * handlers. Every action that needs a selection gets it from SelectedService, which throws when
 * nothing is selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace installer
{
    public partial class MainWindow : Window
    {
        public DispatcherTimer Timer;
        public Services Services;

        public MainWindow()
        {
            InitializeComponent();
            this.Services = new Services();
            ReadServiceList();            
            Timer = new DispatcherTimer();
            Timer.Interval = TimeSpan.FromMilliseconds(1000);
            // DispatcherTimer ticks on the UI thread, so polling never runs alongside
            // ReadServiceList replacing the items.
            Timer.Tick += Timer_Tick;
            Timer.Start();            
        }

        public void ReadServiceList()
        {
            // Clearing drops the selection, so after a reload nothing is selected unless
            // SelectService is called.
            ServiceList.Items.Clear();
            foreach (Service s in Services.GetServices())
                ServiceList.Items.Add(s);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Status raises PropertyChanged only when the text changes, so a service whose state
            // is unchanged sends no notification.
            foreach (Service s in ServiceList.Items)
                s.Status = Services.GetServiceState(s.Name);                
        }

        private void ServiceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {                        
            var s = (Service)ServiceList.SelectedItem;
            if (s == null)
                StatusText.Text = "";
            else StatusText.Text = s.Path;
         }

        public Service SelectedService()
        {
            var s = (Service)ServiceList.SelectedItem;
            if (s == null)
                throw new Exception("Не выбрана служба");
            return s;
        }

        public void SelectService(String name)
        {            
            foreach(Service s in ServiceList.Items)
                if (s.Name == name)
                {
                    ServiceList.SelectedItem = s;
                    ServiceList.Focus();
                    return;
                }
        }

        private void ConnectButton_Click(object sender, RoutedEventArgs e)
        {            
            var path = ConnectWindow.Browse(this, "");
            if (path == null)
                return;            
            new ConnectWindow(this, path).ShowDialog();
        }
        
        public void Connect(String name, String path)
        {
            Services.CreateService(name, path);
            ReadServiceList();
            SelectService(name);
        }

        private void DisconnectButton_Click(object sender, RoutedEventArgs e)
        {            
            // DeleteService waits for the uninstall and throws on a nonzero exit code, so the list
            // reloads only after success.
            Services.DeleteService(SelectedService());
            ReadServiceList();
       }

        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            // StartService does not wait for the process, so the shown status changes only on
            // later timer ticks.
            Services.StartService(SelectedService());
        }

        private void StopButton_Click(object sender, RoutedEventArgs e)
        {
            Services.StopService(SelectedService());
        }

       // Menu

        private void Menu_Exit(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Menu_Connect(object sender, RoutedEventArgs e)
        {
            // The button handlers do not use sender or arguments, so null is passed for both.
            ConnectButton_Click(null, null);
        }

        private void Menu_Disconnect(object sender, RoutedEventArgs e)
        {
            DisconnectButton_Click(null, null);
        }

        private void Menu_Start(object sender, RoutedEventArgs e)
        {
            StartButton_Click(null, null);
        }

        private void Menu_Stop(object sender, RoutedEventArgs e)
        {
            StopButton_Click(null, null);
        }

        private void Menu_Refresh(object sender, RoutedEventArgs e)
        {
            ReadServiceList();
        }
    }
}
