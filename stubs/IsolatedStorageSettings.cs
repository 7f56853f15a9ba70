// Stand-in for the Windows Phone runtime's IsolatedStorageSettings: a dictionary that Save writes
// to a file in the user's isolated store and that ApplicationSettings reads back, with
// DataContractSerializer as the phone does. Only the members that the app's classes call.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings applicationSettings;
        private Dictionary<string, object> settings = new Dictionary<string, object>();

        private IsolatedStorageSettings() { }

        /// <summary>
        /// Read from the store on first use. The file holds the values' type names, one a line,
        /// then an empty line and the dictionary as DataContractSerializer writes it.
        /// </summary>
        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                {
                    IsolatedStorageSettings s = new IsolatedStorageSettings();
                    using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
                    {
                        if (store.FileExists(FileName))
                        {
                            using (StreamReader reader = new StreamReader(store.OpenFile(FileName, FileMode.Open)))
                            {
                                List<Type> types = new List<Type>();
                                string line;
                                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                                    types.Add(Type.GetType(line, true));
                                DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, object>), types);
                                s.settings = (Dictionary<string, object>)serializer.ReadObject(XmlReader.Create(reader));
                            }
                        }
                    }
                    applicationSettings = s;
                }
                return applicationSettings;
            }
        }

        public object this[string key]
        {
            get { return settings[key]; }
            set { settings[key] = value; }
        }

        public int Count { get { return settings.Count; } }

        public bool Contains(string key) { return settings.ContainsKey(key); }

        public void Add(string key, object value) { settings.Add(key, value); }

        public bool Remove(string key) { return settings.Remove(key); }

        public void Clear() { settings.Clear(); }

        public bool TryGetValue<T>(string key, out T value)
        {
            object v;
            if (settings.TryGetValue(key, out v))
            {
                value = (T)v;
                return true;
            }
            value = default(T);
            return false;
        }

        /// <summary>
        /// In this stub only an explicit call to Save writes the settings to the store, so changes
        /// made without it are gone on the next run; on the phone, IsolatedStorageSettings also
        /// saves them by itself when the app closes normally.
        /// </summary>
        public void Save()
        {
            List<Type> types = settings.Values.Where(v => v != null).Select(v => v.GetType()).Distinct().ToList();
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            using (StreamWriter writer = new StreamWriter(store.OpenFile(FileName, FileMode.Create)))
            {
                foreach (Type t in types)
                    writer.WriteLine(t.AssemblyQualifiedName);
                writer.WriteLine();
                writer.Flush();
                using (XmlWriter xml = XmlWriter.Create(writer))
                    new DataContractSerializer(typeof(Dictionary<string, object>), types).WriteObject(xml, settings);
            }
        }
    }
}
