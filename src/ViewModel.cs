/*
 * Base for bindable objects: OnPropertyChanged raises PropertyChanged with the changed property's
 * name so WPF bindings refresh, as Service does for Status.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.Eventing.Reader;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;

namespace installer
{
    public class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(String name) { if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(name)); } }
    }
}
