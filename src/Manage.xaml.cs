/*
 * Page for creating or editing one item. All edits go to a working copy, itm_context, through
 * prompts for the image, the name and address entries; itm_edit points at the stored item only
 * when an existing one was opened. Each accepted change sets the changes flag, which the back key
 * checks before leaving. Save validates the copy, then either adds it with a fresh ID or copies
 * its fields onto the stored item and refreshes matching live tiles.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using WOL.Controls;

namespace WOL
{
    public partial class Manage : PhoneApplicationPage
    {
        /// <summary>
        /// itm_context is the bound working copy. itm_edit stays null for a new item and holds the
        /// stored item when one is edited.
        /// </summary>
        private ItemViewModel itm_context=new ItemViewModel(), itm_edit;

        /// <summary>
        /// The last opened prompts are kept so the back-key handler can tell whether one is still
        /// open.
        /// </summary>
        Coding4Fun.Phone.Controls.MyPrompt myPr;
        Coding4Fun.Phone.Controls.InputPrompt iPr;
        /// <summary>
        /// The original entry in itm_context.Data that an address edit will write back into.
        /// </summary>
        DataWOL editing;

        public Manage()
        {
            this.InitializeComponent();
            base.DataContext = itm_context;

            base.ApplicationBar = new ApplicationBar();
            ApplicationBarIconButton appBarSave = new ApplicationBarIconButton(new Uri("/Toolkit.Content/ApplicationBar.Save.png", UriKind.Relative));
            appBarSave.Text = Strings.Save;
            appBarSave.Click += new EventHandler(ApplicationBarIconButton_Save_Click);
            base.ApplicationBar.Buttons.Add(appBarSave);
            ApplicationBarIconButton appBarCancel = new ApplicationBarIconButton(new Uri("/Toolkit.Content/ApplicationBar.Cancel.png", UriKind.Relative));
            appBarCancel.Text = Strings.Cancel;
            appBarCancel.Click += new EventHandler(ApplicationBarIconButton_Cancel_Click);
            base.ApplicationBar.Buttons.Add(appBarCancel);
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            String key = "";
            if (base.NavigationContext.QueryString.TryGetValue("key", out key))
            {
                // A non-numeric key makes Int64.Parse throw. If no item matches, itm_edit stays
                // null and Save adds the copy as a new item.
                Int64 id = Int64.Parse(key);

                foreach (ItemViewModel i in App.ViewModel.Items)
                {
                    if (i.ID == id)
                    {
                        itm_edit = i;
                        itm_context.Name = i.Name;
                        itm_context.Image = i.Image;
                        // A new collection holds copies of the DataWOL objects, so adding,
                        // removing or editing entries leaves the stored item alone until Save.
                        itm_context.Data = new System.Collections.ObjectModel.ObservableCollection<DataWOL>(i.Data.Select(d => new DataWOL() { Address = d.Address, MAC = d.MAC, Port = d.Port, SubNetMask = d.SubNetMask }));
                    }
                }
                // OnNavigatedTo runs on every arrival at the page; clearing the query makes later
                // arrivals skip loading, so unsaved edits are not overwritten.
                base.NavigationContext.QueryString.Clear();
            }
            else
            {
                if (base.NavigationContext.QueryString.ContainsKey("new"))
                {
                    // This placeholder image is rejected by Save because its path contains
                    // "imgNO", so the user must pick a real image.
                    itm_context.Image = "/Img/imgNO"+Strings.Lang+".png";
                    base.NavigationContext.QueryString.Clear();
                }
            }
        }

        private void ApplicationBarIconButton_Cancel_Click(object sender, System.EventArgs e)
        {
            // This leaves without saving and without the discard question asked by the back key.
            if (base.NavigationService.CanGoBack)
            {
                base.NavigationService.GoBack();
            }
        }

        private void ApplicationBarIconButton_Save_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The checks run in order, and only the first failing one is shown: picture, then
                // name, then at least one address.
                if (this.itm_context == null)
                {
                    return;
                }
                if (this.itm_context.Image == null || this.itm_context.Image.Contains("imgNO"))
                {
                    throw new MyException(Strings.AddPicture);
                }
                if (this.itm_context.Name == null || this.itm_context.Name.Trim().Length < 1)
                {
                    throw new MyException(Strings.AddName);
                }
                if (this.itm_context.Data == null || this.itm_context.Data.Count < 1)
                {
                    throw new MyException(Strings.AddAddress);
                }

                Microsoft.Phone.Shell.StandardTileData TileData;

                if (this.itm_edit == null)
                {
                    // The current tick count becomes the ID; Open and tile links find the item
                    // through this value in the "key" query.
                    this.itm_context.ID = System.DateTime.Now.Ticks;
                    App.ViewModel.Items.Add(this.itm_context);
                }
                else
                {
                    this.itm_edit.Name = this.itm_context.Name;
                    this.itm_edit.Image = this.itm_context.Image;
                    // The stored item takes over the copied collection, so address changes become
                    // permanent only here.
                    this.itm_edit.Data = this.itm_context.Data;

                    foreach (ShellTile tile in ShellTile.ActiveTiles)
                    {
                        if (tile.NavigationUri != null)
                        {
                            // Only tiles whose link ends with the item's ID get the new title and
                            // background image.
                            if (tile.NavigationUri.ToString().EndsWith(""+itm_edit.ID))
                            {
                                TileData = new Microsoft.Phone.Shell.StandardTileData
                                {
                                    Title = "WakeUp " + itm_edit.Name,
                                    BackgroundImage = new Uri(itm_edit.Image, UriKind.Relative),
                                };
                                tile.Update(TileData);
                            }
                        }
                    }
                }

                // Only MyException is caught; any other exception from saving propagates.
                if (base.NavigationService.CanGoBack)
                {
                    base.NavigationService.GoBack();
                }
            }
            catch (MyException ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Button_img_Click(object sender, RoutedEventArgs e)
        {
            myPr = new Coding4Fun.Phone.Controls.MyPrompt();
            myPr.SetBody(new Controls.ImageChooser(), Vertical: System.Windows.VerticalAlignment.Stretch, Horizontal: System.Windows.HorizontalAlignment.Stretch);
            myPr.Completed += Button_img_Completed;
            myPr.Show();
        }

        private void Button_img_Completed(object sender, Coding4Fun.Phone.Controls.PopUpEventArgs<object, Coding4Fun.Phone.Controls.PopUpResult> e)
        {
            // Only an OK result with a value is applied, and changes is set only when the image
            // actually differs.
            if (e.Error == null && e.PopUpResult == Coding4Fun.Phone.Controls.PopUpResult.Ok && e.Result != null && this.itm_context!=null)
            {
                String NewImage = e.Result.ToString();

                if (this.itm_context.Image == null || !this.itm_context.Image.Equals(NewImage))
                {
                    changes = true;
                }
                this.itm_context.Image = NewImage;
            }
        }

        private void Button_name_Click(object sender, RoutedEventArgs e)
        {
            iPr = new Coding4Fun.Phone.Controls.InputPrompt();
            if (itm_context != null && itm_context.Name != null)
            {
                // The name prompt is prefilled with the current name and uses the text input
                // scope.
                iPr.Value = itm_context.Name;
            }
            iPr.Title = Strings.Name;
            iPr.IsCancelVisible = true;
            iPr.InputScope = new InputScope();
            iPr.InputScope.Names.Add(new InputScopeName {NameValue=InputScopeNameValue.Text});
            iPr.Completed += Button_name_Completed;
            iPr.Show();
        }

        private void Button_name_Completed(object sender, Coding4Fun.Phone.Controls.PopUpEventArgs<string, Coding4Fun.Phone.Controls.PopUpResult> e)
        {
            if (e.Error == null && e.PopUpResult == Coding4Fun.Phone.Controls.PopUpResult.Ok && e.Result != null && this.itm_context != null)
            {
                if (itm_context.Name == null || !itm_context.Name.Equals(e.Result))
                {
                    changes = true;
                }

                // When the entered name equals this literal, a preset item with two entries is
                // added straight to the stored list and the page goes back. The working copy and
                // its name are left unsaved.
                if (e.Result.Equals("SECRET_CODE"))
                {
                    ItemViewModel mypc = new ItemViewModel()
                    {
                        Name = "mypc",
                        ID = System.DateTime.Now.Ticks,
                        Image = "/Img/img0.png",
                        Data = new System.Collections.ObjectModel.ObservableCollection<DataWOL>()
                        {
                            new DataWOL()
                            {
                                Address="myhost.example",
                                Port="9",
                                MAC="00:00:5e:00:53:01"
                            },
                            new DataWOL(){Address="192.168.0.198",Port="9",MAC="00:00:5e:00:53:01",SubNetMask="255.255.255.0"}
                        }
                    };
                    App.ViewModel.Items.Add(mypc);
                    NavigationService.GoBack();
                    return;
                }
                this.itm_context.Name = e.Result;
            }
        }

        private void Button_new_Click(object sender, RoutedEventArgs e)
        {
            myPr = new Coding4Fun.Phone.Controls.MyPrompt();
            // New entries start with port "9". The same object is the prompt value and the Address
            // control's context, so the control's edits become the result.
            DataWOL tmp = new DataWOL() { Port = "9" };
            myPr.Value = tmp;
            myPr.SetBody(new Controls.Address(ref tmp), Vertical: System.Windows.VerticalAlignment.Stretch, Horizontal: System.Windows.HorizontalAlignment.Stretch);
            myPr.Completed += Button_new_Completed;
            myPr.Show();
        }

        private void Button_new_Completed(object sender, Coding4Fun.Phone.Controls.PopUpEventArgs<object, Coding4Fun.Phone.Controls.PopUpResult> e)
        {
            if (e.Error == null && e.PopUpResult == Coding4Fun.Phone.Controls.PopUpResult.Ok && e.Result != null && this.itm_context != null)
            {
                changes = true;
                if (this.itm_context.Data == null)
                {
                    this.itm_context.Data = new System.Collections.ObjectModel.ObservableCollection<DataWOL>();
                }
                // The confirmed entry is appended to the copy's list, creating the list first if
                // it does not exist.
                this.itm_context.Data.Add(e.Result as DataWOL);
            }
        }

        private void Button_edit_Click(object sender, RoutedEventArgs e)
        {
            DataWOL tmp = (sender as Coding4Fun.Phone.Controls.RoundButton).DataContext as DataWOL;
            if (tmp != null)
            {
                editing = tmp;
                // The prompt works on a clone, so cancelling leaves the listed entry untouched;
                // editing remembers the original.
                DataWOL input = new DataWOL() { Address = tmp.Address, MAC = tmp.MAC, Port = tmp.Port, SubNetMask = tmp.SubNetMask };       //On clone volontairement pour la comparaison d<objet par reference
                myPr = new Coding4Fun.Phone.Controls.MyPrompt();
                myPr.Value = input;
                myPr.SetBody(new Controls.Address(ref input), Vertical: System.Windows.VerticalAlignment.Stretch, Horizontal: System.Windows.HorizontalAlignment.Stretch);
                myPr.Completed += Button_edit_Completed;
                myPr.Show();
            }
        }

        private void Button_edit_Completed(object sender, Coding4Fun.Phone.Controls.PopUpEventArgs<object, Coding4Fun.Phone.Controls.PopUpResult> e)
        {
            if (editing != null && e.Error == null && e.PopUpResult == Coding4Fun.Phone.Controls.PopUpResult.Ok && e.Result != null && this.itm_context != null)
            {
                changes = true;
                if (this.itm_context.Data == null)
                {
                    this.itm_context.Data = new System.Collections.ObjectModel.ObservableCollection<DataWOL>();
                }
                DataWOL input = e.Result as DataWOL;

                // Fields are copied back into the original object, so it keeps its place in the
                // list.
                editing.Address = input.Address;
                editing.MAC = input.MAC;
                editing.Port = input.Port;
                editing.SubNetMask = input.SubNetMask;
            }
        }

        private void Button_delete_Click(object sender, RoutedEventArgs e)
        {
            DataWOL tmp = (sender as Coding4Fun.Phone.Controls.RoundButton).DataContext as DataWOL;
            if (tmp != null&&this.itm_context!=null)
            {
                // changes is set only when RemoveOneData reports that the entry was actually
                // removed.
                if (this.itm_context.RemoveOneData(tmp))
                {
                    changes = true;
                }
            }
        }

        /// <summary>
        /// Set by every accepted edit; it is never reset on this page.
        /// </summary>
        private bool changes=false;

        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The back press is left alone when nothing changed or while a prompt is open.
            if(!changes || (myPr!=null &&myPr.IsOpen) || (iPr!=null && iPr.IsOpen)){
                return;
            }
            // OK lets the back navigation go ahead and drop the edits; Cancel keeps the page.
            MessageBoxResult rs = MessageBox.Show("", Strings.Discard, MessageBoxButton.OKCancel);
            if (rs == MessageBoxResult.Cancel)
            {
                e.Cancel = true;
            }
        }
    }
}
