using System;
using System.IO.IsolatedStorage;

namespace WOL
{
    /// <summary>
    /// Static wrapper over the application settings store; every member catches its own errors
    /// except Count and ClearAndSave.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Set by any change and cleared only after a successful Save, so Save writes to storage
        /// only when something changed.
        /// </summary>
        private static bool NeedToSave = false;
        /// <summary>
        /// Filled lazily by NullCheck before each use.
        /// </summary>
        private static IsolatedStorageSettings IsoStoSet; //nowa na pewno nie jest NULL, a zakladam ze moze byc nullem

        private static void NullCheck()
        {
            if (IsoStoSet == null)
                IsoStoSet = IsolatedStorageSettings.ApplicationSettings;
        }

        /// <summary>
        /// Zapisuj isolated storage 
        /// </summary>
        public static void Save()
        {
            try
            {
                if (NeedToSave)
                {
                    NullCheck();
                    // If saving throws, NeedToSave stays true, so a later Save tries again.
                    IsoStoSet.Save();
                    NeedToSave = false;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Zwróć czy isolated storage zawiera pozycję zdefiniowaną w kluczu key
        /// </summary>
        /// <param name="key">klucz</param>
        /// <returns>true only if the file have it</returns>
        public static bool Contains(string key)
        {
            try
            {
                NullCheck();
                return IsoStoSet.Contains(key);
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Pobiera POJEDYNCZĄ wartość key, gdy nie znajdzie lub nie skonwertuje: zwraca default(valueType)
        /// </summary>
        /// <typeparam name="valueType">Typ spodziewany</typeparam>
        /// <param name="key">Klucz do przeszukania</param>
        /// <returns>wartośc którą mogliśmy skonwertować</returns>
        public static valueType GetOne<valueType>(string key)
        {
            try
            {
                NullCheck();
                // A missing key or a stored value of another type both give default(valueType), so
                // a stored default cannot be told apart from a missing key.
                return (valueType)(IsoStoSet[key]);
            }
            catch (Exception) { }
            return default(valueType);
        }

        /// <summary>
        /// Pobiera POJEDYNCZĄ wartość key, gdy nie znajdzie: zwraca defaultValue
        /// </summary>
        /// <param name="key">Klucz do przeszukania</param>
        /// <param name="defaultValue">wartość domyślna gdy key nie zostanzie znaleziony</param>
        /// <returns>odnaleziony key lub gdy ten zwróci defaultValue</returns>
        public static valueType GetOne<valueType>(string key, valueType defaultValue)
        {
            try
            {
                NullCheck();
                object val = null;
                // A value that exists but cannot be cast also falls through to defaultValue.
                if (IsoStoSet.TryGetValue<object>(key, out val))
                    return (valueType)val;
            }
            catch (Exception) { }
            return defaultValue;
        }

        /// <summary>
        /// Zapisuje POJEDYCZĄ wartość o ile ich coś się zmieni
        /// </summary>
        /// <param name="key">String key</param>
        /// <param name="ob">wartość</param>
        /// <param name="saveNow">Natychmoaist save</param>
        public static void StoreOne(string key, object ob, bool saveNow = false)
        {
            try
            {
                NullCheck();
                object val = null;
                if (IsoStoSet.TryGetValue<object>(key, out val)) //odnaleziono zmieniamy o ile wartość różnica
                {
                    // Writes only when the value differs, so storing an unchanged value does not
                    // mark the store for saving.
                    if ((val == null) ||    //bo val może być nullem
                        (!(val.Equals(ob))))
                    {
                        IsoStoSet[key] = ob;
                        NeedToSave = true;
                    }
                }
                else //nowe? dodajemy
                {
                    // Add is reached only when TryGetValue found no key, so it cannot meet a
                    // duplicate key.
                    IsoStoSet.Add(key, ob);
                    NeedToSave = true;
                }

                if (saveNow)
                    Save();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Usuwa POJEDYCZĄ wartość
        /// </summary>
        /// <param name="key"></param>
        /// <param name="saveNow">Natychmoaist save</param>
        /// <returns>true, gdy nie wystąpił błąd</returns>
        public static bool RemoveOne(string key, bool saveNow = false)
        {
            try
            {
                NullCheck();
                if (IsoStoSet.Remove(key))
                {
                    NeedToSave = true;

                    if (saveNow)
                        Save();
                }
                // Returns true also when the key was absent; false means an exception was thrown.
                return true;
            }
            catch (Exception) { }
            return false;
        }

        public static int Count()
        {
            NullCheck();
            return IsoStoSet.Count; 
        }

        public static void ClearAndSave()
        {
            NullCheck();
            // Clears the settings and writes the cleared store at once.
            IsoStoSet.Clear();
            IsoStoSet.Save();
            NeedToSave = false;
        }
    }
}
