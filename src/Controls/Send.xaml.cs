/*
 * Shows one item's wake-up panel. A first button hides the message, shows the details and runs the
 * item's DoWork. Tapping a single entry in the list runs that entry's DoWork. The item's status is
 * reset when the control unloads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using WOL;

namespace WOL.Controls
{
	public partial class Send : UserControl
	{
		private ItemViewModel context;

		public Send(ref ItemViewModel itm)
		{
			this.InitializeComponent();
            // The control starts with the message shown and the details hidden; Button_Click_1
            // swaps them.
            details.Visibility = Visibility.Collapsed;
            message.Visibility = Visibility.Visible;

            base.DataContext = context = itm;
		}

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Inside a prompt, the close button cancels the prompt; elsewhere, Close signals
            // closing by throwing CloseException.
            if (base.Parent != null && base.Parent is Coding4Fun.Phone.Controls.MyPromptGrid) {
                (base.Parent as Coding4Fun.Phone.Controls.MyPromptGrid).Prompt.SendCancel();
                return;
            }
            Close();
        }

        private void Close()
        {
            throw new CloseException();
        }


        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            details.Visibility = Visibility.Visible;
            message.Visibility = Visibility.Collapsed;
            context.DoWork();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any failure while resetting is ignored so unloading always completes.
                context.ResetStatus();
            }
            catch (Exception) { }
        }

        private void ListBox_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            ListBox lb = sender as ListBox;
            if (lb == null)
            {
                return;
            }
            if (lb.SelectedItem == null)
            {
                return;
            }
            (lb.SelectedItem as DataWOL).DoWork();
            // Clearing the selection lets the same entry be tapped and run again.
            lb.SelectedItem = null;
        }
	}
}
