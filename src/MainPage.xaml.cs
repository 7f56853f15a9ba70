/*
 * The main page binds to the shared view model and lets the user act on each entry. Tapping an
 * entry opens a send prompt, and its context menu can pin a start tile, edit it or delete it.
 * Entries are passed to Manage.xaml and Open.xaml by ID in the query string. In trial mode, the
 * first load adds a purchase banner and an ad control to grid row 3. The ad events switch the
 * banner's opacity, so it shows after an ad error and hides after an ad refresh. Tapping the
 * banner opens the marketplace details page.
 */
using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using Coding4Fun.Phone.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Microsoft.Advertising.Mobile.UI;
using System.Windows.Media;
using System.Windows.Input;
using System.Net.Sockets;
using Microsoft.Advertising;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Media.Animation;

namespace WOL
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Evaluated once, when the type is first used, so a license change is not seen until the
        /// next run.
        /// </summary>
        public static bool isTrial = new LicenseInformation().IsTrial();
        public const string UnitID = "YOUR_AD_UNIT_ID";
        public const string AppID = "YOUR_AD_APPLICATION_ID";
        public const string AppProID = null;
        /// <summary>
        /// The purchase banner; it is set only by banner() in trial mode, and the Loaded handler
        /// checks it for null.
        /// </summary>
        Border br;
        // 构造函数
        public MainPage()
        {
            InitializeComponent();
            this.DataContext = App.ViewModel;
            // Starts the page's storyboard each time a page instance is constructed.
            Storyboard1.Begin();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var item = (sender as Button).DataContext as ItemViewModel;
            // An entry with no address records shows a message and then opens its edit page
            // instead of the prompt.
            if (item == null || item.Data == null || item.Data.Count < 1)
            {
                MessageBox.Show(Strings.NoAddress);
                NavigationService.Navigate(new Uri("/Manage.xaml?key=" + item.ID, UriKind.Relative));
                return;
            }
            MyPrompt prompt = new MyPrompt();
            // The Send control receives the item by reference and is centered in the prompt.
            prompt.SetBody(new WOL.Controls.Send(ref item), VerticalAlignment.Center, HorizontalAlignment.Center);
            prompt.Show();
        }

        private void RoundButton_New_Click(object sender, RoutedEventArgs e)
        {
            // The "new" query asks the manage page for a blank entry rather than an existing key.
            this.NavigationService.Navigate(new Uri("/Manage.xaml?new", UriKind.Relative));
        }

        private void MenuItem_pin_Click(object sender, RoutedEventArgs e)
        {
            var item = (sender as Microsoft.Phone.Controls.MenuItem).DataContext as ItemViewModel;
            if (item != null)
            {
                // The tile opens Open.xaml with this entry's ID; for example, ID 7 gives
                // "/Open.xaml?key=7".
                AddDetails("WakeUp " + item.Name, item.Image, "/Open.xaml?key=" + item.ID);
            }
        }

        private void MenuItem_edit_Click(object sender, RoutedEventArgs e)
        {
            var item = (sender as Microsoft.Phone.Controls.MenuItem).DataContext as ItemViewModel;
            if (item != null)
            {
                NavigationService.Navigate(new Uri("/Manage.xaml?key=" + item.ID, UriKind.Relative));
            }
        }

        private void MenuItem_delete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = (sender as Microsoft.Phone.Controls.MenuItem).DataContext as ItemViewModel;
                if (item == null) return;
                // Deletion goes ahead only if the user confirms with OK.
                MessageBoxResult result = MessageBox.Show(Strings.Sure, Strings.Delete + " " + item.Name, MessageBoxButton.OKCancel);
                if (result != MessageBoxResult.OK)
                {
                    return;
                }
                App.ViewModel.Items.Remove(item);
                // The application's own tile is always in ActiveTiles, so secondary tiles can
                // exist only when the count exceeds one.
                if (ShellTile.ActiveTiles.Count() > 1)
                {
                    // First throws when no tile URI ends with the ID; the empty catch absorbs that
                    // after the item is already removed.
                    var shellTile = ShellTile.ActiveTiles.First(x => x.NavigationUri.ToString().EndsWith(item.ID.ToString()));
                    if (shellTile != null)
                    {
                        shellTile.Delete();
                    }
                }
            }
            catch { }
        }

        public void AddDetails
         (
         string FrontTitle,
         string FrontImgUri,
         string OpenPageUri,
         string BackTitle = null,
         string BackImgUri = null,
         string BackContent = null
         )
        {
            var StdTileData = new StandardTileData { Title = FrontTitle, BackgroundImage = new Uri(FrontImgUri, UriKind.Relative) };

            // Each back-side field is set only when its argument is given, so the defaults leave
            // the tile's back unset.
            if (BackTitle != null) StdTileData.BackTitle = BackTitle;
            if (BackImgUri != null) StdTileData.BackBackgroundImage = new Uri(BackImgUri, UriKind.Relative);
            if (BackContent != null) StdTileData.BackContent = BackContent;

            try
            {
                // Creating a second tile with the same navigation URI throws, which is reported to
                // the user as already pinned.
                ShellTile.Create(new Uri(OpenPageUri, UriKind.Relative), StdTileData);
            }
            catch (Exception)
            {
                MessageBox.Show(FrontTitle + " " + Strings.IsPinned);
            }
        }

        private void HyperlinkButton_rate_Click(object sender, RoutedEventArgs e)
        {
            MarketplaceReviewTask task = new MarketplaceReviewTask();
            task.Show();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires again on each return to the page; the banner is added once.
            if (br == null)
                banner();
        }

        public static void OpenMarket()
        {
            MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
            marketplaceDetailTask.ContentType = MarketplaceContentType.Applications;
            // Identifies the marketplace entry that the details page opens.
            marketplaceDetailTask.ContentIdentifier = AppProID;
            marketplaceDetailTask.Show();
        }

        private void adControl_ErrorOccurred(object sender, AdErrorEventArgs e)
        {
            // A failed ad makes the banner visible in the shared row.
            if (br != null)
                br.Opacity = 1;
        }

        private void adControl_AdRefreshed(object sender, EventArgs e)
        {
            // A shown ad hides the banner under it.
            if (br != null)
                br.Opacity = 0;
        }

        private void txt_Tap(object sender, GestureEventArgs e)
        {
            OpenMarket();
        }

        private void banner()
        {


            if (isTrial)
            {
                //广告
                br = new Border()
                {
                    Height = 80,
                    Width = 480,
                    BorderThickness = new Thickness(1),
                    BorderBrush = (Brush)Application.Current.Resources["PhoneContrastBackgroundBrush"],
                    Child = new TextBlock
                    {
                        Text = Strings.Buy + "\n" + Strings.Buy1,
                        TextAlignment = TextAlignment.Left,
                        Margin = new Thickness(10)
                    }
                };
                // The banner and the ad share row 3; the ad is added after the banner, so it is
                // drawn on top.
                br.SetValue(Grid.RowProperty, 3);
                br.Tap += new EventHandler<GestureEventArgs>(txt_Tap);
                // The third argument turns on automatic ad refresh, and auto-collapse hides the
                // control when it has no ad.
                AdControl adControl = new AdControl(AppID, UnitID, true)
                {
                    Height = 80,
                    Width = 480,
                    IsAutoCollapseEnabled = true
                };
                adControl.ErrorOccurred += new EventHandler<AdErrorEventArgs>(adControl_ErrorOccurred);
                adControl.AdRefreshed += new EventHandler(adControl_AdRefreshed);
                adControl.SetValue(Grid.RowProperty, 3);

                LayoutRoot.Children.Add(br);
                LayoutRoot.Children.Add(adControl);
            }
        }
    }
}
