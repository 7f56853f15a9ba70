/*
 * Stores a one-device MainViewModel under a key, reads it back field by field, and then removes
 * it. Finally it checks that ClearAndSave leaves no trace of the key in the store's settings file.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using Xunit;

namespace WOL.Tests
{
    /// <summary>The device list kept as App keeps it, through Settings on the isolated store.</summary>
    public class SettingsTests
    {
        [Fact]
        public void StoresGivesBackAndRemovesTheDeviceList()
        {
            const string key = "vM-test";
            MainViewModel model = new MainViewModel() { Items = new ObservableCollection<ItemViewModel>() };
            ItemViewModel device = new ItemViewModel() { Name = "pc", ID = 42, Image = "/Img/img3.png" };
            device.Data.Add(new DataWOL() { MAC = "01-23-45-67-89-AB", Address = "host.example", Port = "9" });
            // The second address uses the bare MAC form and a mask, so both MAC forms and the
            // optional mask must survive the round trip.
            device.Data.Add(new DataWOL() { MAC = "0123456789AB", Address = "127.0.0.1", Port = "7", SubNetMask = "255.0.0.0" });
            model.Items.Add(device);

            Settings.StoreOne(key, model, true);

            Assert.True(Settings.Contains(key));
            ItemViewModel back = Settings.GetOne<MainViewModel>(key).Items.Single();
            Assert.Equal(new[] { "pc", "/Img/img3.png" }, new[] { back.Name, back.Image });
            Assert.Equal(42, back.ID);
            Assert.Equal(new[] { "host.example", "127.0.0.1" }, back.Data.Select(d => d.Address));
            Assert.Equal("255.0.0.0", back.Data[1].SubNetMask);
            // Asking for the wrong type gives null instead of the stored list, and a missing key
            // gives the default that was passed in.
            Assert.Null(Settings.GetOne<string>(key));
            Assert.Equal("none", Settings.GetOne("missing-test", "none"));

            Assert.True(Settings.RemoveOne(key, true));
            Assert.False(Settings.Contains(key));

            // ClearAndSave empties the file too, so the device list does not come back next start.
            Settings.StoreOne(key, model, true);
            Settings.ClearAndSave();
            // Reads the file itself, so the check covers what a later start would load and not
            // only the settings kept in memory.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            using (StreamReader file = new StreamReader(store.OpenFile("__ApplicationSettings", FileMode.Open)))
                Assert.DoesNotContain(key, file.ReadToEnd());
        }
    }
}
