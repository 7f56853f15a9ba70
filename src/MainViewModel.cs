/*
 * Root view model holding the entry list; App.ViewModel fills Items when it is null.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace WOL
{
    public class MainViewModel : ViewModel
    {
        public MainViewModel()
        {
        }
        public ObservableCollection<ItemViewModel> Items { get; set; }
    }
}
