/*
 * Edits one DataWOL entry inside a prompt. Two radio buttons choose the entry type, and
 * setVisibility then shows the matching fields and sets or clears the subnet mask. The Enter key
 * moves focus from field to field. The round buttons cancel, or check the entry and confirm it,
 * through the Prompt of the enclosing MyPromptGrid. The DataWOL passed in is both the binding
 * context and the object the caller reads back as the result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using WOL;

namespace WOL.Controls
{
    public partial class Address : UserControl
    {
        /// <summary>
        /// The caller's own DataWOL object is stored here, so every edit made through the bindings
        /// lands directly on it.
        /// </summary>
        private DataWOL dt_context;

        public Address(ref DataWOL d)
        {
            this.InitializeComponent();
            base.DataContext = dt_context = d;
            // A null mask is how an entry records the type without a subnet field, so that radio
            // is preselected. A fresh entry from Manage has no mask and starts on wan.
            if (dt_context.SubNetMask == null)
            {
                wan.IsChecked = true;
            }
            else
            {
                lan.IsChecked = true;
            }
        }
        private void wow_Checked(object sender, RoutedEventArgs e)
        {
            setVisibility(false);
        }

        private void wol_Checked(object sender, RoutedEventArgs e)
        {
            setVisibility(true);
        }

        private void setVisibility(bool isWOL)
        {
            // The data panel stays hidden until a type is chosen, and either choice shows it.
            sv_data.Visibility = Visibility.Visible;
            if (isWOL)
            {
                // An existing mask is kept when an entry is edited; only a missing or blank one
                // gets the default.
                if (String.IsNullOrWhiteSpace(dt_context.SubNetMask))
                {
                    dt_context.SubNetMask = "255.255.255.0";
                }
                sp_sbm.Visibility = Visibility.Visible;
            }
            else
            {
                sp_sbm.Visibility = Visibility.Collapsed;
                // Clearing the mask is what records the other type, and the constructor reads the
                // type back from it.
                dt_context.SubNetMask = null;
            }
        }

        /// <summary>
        /// Enter moves focus to the host field; any exception while doing so is ignored.
        /// </summary>
        private void txt_mac_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    txt_host.Focus();
                }
            }
            catch (Exception) { }
        }

        private void txt_host_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    txt_port.Focus();
                }
            }
            catch (Exception) { }
        }

        private void txt_port_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    // Enter on the port field goes to the subnet field only while it is shown,
                    // otherwise to the prompt itself. If Parent is not a MyPromptGrid, the cast
                    // gives null and the resulting exception is swallowed.
                    if (sp_sbm.Visibility == Visibility.Visible)
                    {
                        txt_sub.Focus();
                    }
                    else
                    {
                        (base.Parent as Coding4Fun.Phone.Controls.MyPromptGrid).Prompt.Focus();
                    }
                }
            }
            catch (Exception) { }
        }

        private void txt_sub_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    (base.Parent as Coding4Fun.Phone.Controls.MyPromptGrid).Prompt.Focus();
                }
            }
            catch (Exception) { }
        }

        private void RoundButton_Cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                (base.Parent as Coding4Fun.Phone.Controls.MyPromptGrid).Prompt.SendCancel();
            }
            catch (Exception) { }
        }

        private void RoundButton_Ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This throws only when both radios have a definite false value; a null IsChecked
                // passes this check.
                if ((!wan.IsChecked.GetValueOrDefault()) && wan.IsChecked.HasValue && (!lan.IsChecked.GetValueOrDefault()) && lan.IsChecked.HasValue)
                {
                    throw new MyException(Strings.ChooseType);
                }
                if (dt_context.Address != null) 
                {
                    // Example: " HTTP:\\MyBox/ " becomes "http:mybox" after trimming, lowercasing
                    // and stripping slashes, then "mybox" once the "http:" prefix is cut off.
                    String tmp_add = dt_context.Address.Trim().ToLower().Replace("\\", "").Replace("/", "");
                    if (tmp_add.StartsWith("http:"))
                    {
                        dt_context.Address = tmp_add.Substring(5);
                    }
                    else
                    {
                        dt_context.Address = tmp_add;
                    }
                }
                dt_context.TEST();		// Will throw Exception of errors
            }
            catch (Exception ex)
            {
                // Any validation message is shown here, and the return leaves the prompt open so
                // the user can correct the entry.
                MessageBox.Show(ex.Message);
                return;
            }
			// SendOk has its own try, so a failure there is never reported to the user as a
			// validation error.
			try
			{
				(base.Parent as Coding4Fun.Phone.Controls.MyPromptGrid).Prompt.SendOk();    // Return the object to edit to the caller YOUPI!!!
			}
            catch (Exception) { }
        }
    }
}
