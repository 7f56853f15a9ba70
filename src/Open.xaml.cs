/*
 * Shows the Send control for the item whose ID arrives in the "key" query. The control is added
 * either on navigation, when the panel already exists, or on Loaded. In trial mode an ad control
 * is laid over a bordered buy message in the same grid row, and ad events toggle that message's
 * opacity.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

using WOL.Controls;
using Microsoft.Advertising.Mobile.UI;

namespace WOL
{
    public partial class Open : PhoneApplicationPage
    {
        private ItemViewModel itm;
        /// <summary>
        /// Stays true until OnNavigatedTo has added the control itself, which stops Loaded from
        /// adding a second one.
        /// </summary>
        private bool ToAdd = true;

        public Open()
        {
            InitializeComponent();
            Storyboard1.Begin();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            String key = "";
            if (this.NavigationContext.QueryString.TryGetValue("key", out key))
            {
                // A non-numeric key makes Int64.Parse throw.
                Int64 id = Int64.Parse(key);

                foreach (ItemViewModel i in App.ViewModel.Items)
                {
                    if (i.ID == id)
                    {
                        itm = i;
                        // If ContentPanel exists already, the Send control is added here, in place of
                        // the one of an earlier visit, and ToAdd stops Loaded from adding a second one.
                        if (ContentPanel != null)
                        {
                            ToAdd = false;
                            ContentPanel.Children.Clear();
                            ContentPanel.Children.Add(new Send(ref itm));
                        }
                    }
                }
            }
            // If no item was found on this or an earlier visit, the user gets a message and no
            // Send control is added.
            if (itm == null)
            {
                MessageBox.Show(Strings.Please);
            }
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (ToAdd && itm != null)
            {
                ContentPanel.Children.Add(new Send(ref itm));
            }
            // br is created only once, so the banner is built at most once per page.
            if (br == null)
                banner();
        }

        Border br;

        private void adControl_ErrorOccurred(object sender, Microsoft.Advertising.AdErrorEventArgs e)
        {
            if (br != null)
            {
                // When the ad fails, the buy message behind it becomes visible.
                br.Opacity = 1.0;
            }
        }

        private void adControl_AdRefreshed(object sender, EventArgs e)
        {
            if (br != null)
            {
                // When an ad arrives, the buy message is hidden again.
                br.Opacity = 0.0;
            }
        }


		private void txt_Tap(object sender, System.Windows.Input.GestureEventArgs e)
		{
            // Tapping the buy message opens the marketplace through MainPage.
            MainPage.OpenMarket();
		}

        private void banner()
        {
            if (MainPage.isTrial)
            {
                br = new System.Windows.Controls.Border() { Height = 80.0, Width = 480.0, BorderThickness = new Thickness(1.0), BorderBrush = Application.Current.Resources["PhoneContrastBackgroundBrush"] as Brush };
                br.Child = new TextBlock() { Text = Strings.Buy + "\n" + Strings.Buy1, TextAlignment = TextAlignment.Center, Margin = new Thickness(10.0) };
                // The border and the ad share grid row 3; the border is added first, so the ad is
                // drawn above it.
                br.SetValue(Grid.RowProperty, 3);
                br.Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(txt_Tap);


                AdControl adControl = new AdControl(MainPage.AppID, MainPage.UnitID, true)
                {
                    Height = 80.0,
                    Width = 480.0,
                    IsAutoCollapseEnabled = true
                };

                // Add event handlers for the ErrorOccurred and AdRefreshed events.
                adControl.ErrorOccurred += new EventHandler<Microsoft.Advertising.AdErrorEventArgs>(adControl_ErrorOccurred);
                adControl.AdRefreshed += new EventHandler(adControl_AdRefreshed);

                adControl.SetValue(Grid.RowProperty, 3);
                // Add the ad control to the visual tree.
                this.LayoutRoot.Children.Add(br);
                this.LayoutRoot.Children.Add(adControl);
            }
        }

    }
}
