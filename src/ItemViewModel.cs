/*
 * Represents one saved entry, with a name, a numeric ID, an image path and a list of DataWOL
 * records. Each setter stores the value and calls NotifyPropertyChanged only when it differs from
 * the current one. ResetStatus and DoWork forward the same call to every record in list order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Shell;

namespace WOL
{
    public class ItemViewModel:ViewModel
    {
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (value != _name)
                {
                    _name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        private long _id = 0;
        /// <summary>
        /// MainPage puts this value into page and tile URIs to find the entry again.
        /// </summary>
        public long ID
        {
            get
            {
                return _id;
            }
            set
            {
                if (value != _id)
                {
                    _id = value;
                    NotifyPropertyChanged("ID");
                }
            }
        }

        private string _image;
        public string Image
        {
            get
            {
                return _image;
            }
            set
            {
                if (value != _image)
                {
                    _image = value;
                    NotifyPropertyChanged("Image");
                }
            }
        }

        private ObservableCollection<DataWOL> _data;
        public ObservableCollection<DataWOL> Data
        {
            get
            {
                // The getter creates an empty list on demand, so Data never returns null and the
                // checks in ResetStatus and DoWork always pass.
                if (_data == null)
                {
                    _data = new ObservableCollection<DataWOL>();
                }
                return _data;
            }
            set
            {
                if (value != _data)
                {
                    _data = value;
                    // Only replacing the whole list raises "Data"; adds and removes inside it
                    // raise the collection's own events instead.
                    NotifyPropertyChanged("Data");
                }
            }
        }

        public bool RemoveOneData(DataWOL d)
        {
            if (d == null) { return false; }
            // Reads the field rather than Data, so before the list exists it returns false without
            // creating one.
            if (_data == null) { return false; }
            return _data.Remove(d);
        }

        public void ResetStatus()
        {
            if (Data != null)
            {
                foreach (var d in Data)
                {
                    d.ResetStatus();
                }
            }
        }

        public void DoWork()
        {
            if (Data != null)
            {
                foreach (var d in Data)
                {
                    // The list must not change during this loop; an ObservableCollection throws if
                    // it is modified while enumerated.
                    d.DoWork();
                }
            }
        }
    }
}
