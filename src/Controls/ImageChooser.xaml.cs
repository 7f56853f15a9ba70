/*
 * Shows a list of thirty image paths. Tapping one hands its path string to the enclosing prompt as
 * the value and confirms the prompt.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Coding4Fun.Phone.Controls;
using Microsoft.Phone.Tasks;
using WOL;

namespace WOL.Controls
{
    public partial class ImageChooser : UserControl
    {
        private const int Nimg = 30;

		/// <summary>
		/// Static, so the path array is built once and then shared by every chooser opened later.
		/// </summary>
		private static String[] img;

		public ImageChooser()
		{
			this.InitializeComponent();

            if (img == null)
            {
                img = new String[Nimg];
                for (int i = 0; i < Nimg; i++)
                {
                    // The paths run from "/Img/img0.png" to "/Img/img29.png".
                    img[i] = "/Img/img" + i + ".png";
                }
            }
			ls_img.DataContext = img;
		}

		private void ls_img_Tap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			// Nothing happens unless an item is selected and the control sits directly in a
			// MyPromptGrid.
			if (ls_img != null && ls_img.SelectedItem != null && base.Parent is Coding4Fun.Phone.Controls.MyPromptGrid)
			{
				MyPrompt prompt = (base.Parent as Coding4Fun.Phone.Controls.MyPromptGrid).Prompt;
				prompt.Value = ls_img.SelectedItem.ToString();
				prompt.SendOk();        // Return the image chosen to the caller YOUPI!!!
			}
		}
    }
}
