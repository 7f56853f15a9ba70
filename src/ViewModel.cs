/*
 * Base class that gives subclasses a NotifyPropertyChanged helper, which raises PropertyChanged
 * for a named property only when a handler is subscribed.
 */
using System.ComponentModel;
using System.Windows;

namespace WOL
{
    public class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
