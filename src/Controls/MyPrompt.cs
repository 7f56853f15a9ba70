using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace Coding4Fun.Phone.Controls
{
    /// <summary>
    /// A pop-up that shows any control as its body. The body finds the prompt through its parent
    /// MyPromptGrid and ends it with SendOk, which returns Value, or SendCancel.
    /// </summary>
    public class MyPrompt : PopUp<object, PopUpResult>
    {
        /// <summary>
        /// Only a place for the body; the pop-up itself brings the overlay and the animation.
        /// </summary>
        private const string BodyTemplate =
            "<ControlTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">" +
            "<Border x:Name=\"Body\"/></ControlTemplate>";

        private MyPromptGrid grid;

        public MyPrompt()
        {
            Template = (ControlTemplate)XamlReader.Load(BodyTemplate);
        }

        /// <summary>
        /// What the prompt returns as its Result on Ok.
        /// </summary>
        public object Value { get; set; }

        public void SetBody(FrameworkElement body, VerticalAlignment Vertical = VerticalAlignment.Center, HorizontalAlignment Horizontal = HorizontalAlignment.Center)
        {
            body.VerticalAlignment = Vertical;
            body.HorizontalAlignment = Horizontal;
            grid = new MyPromptGrid(this);
            grid.Children.Add(body);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Border body = GetTemplateChild("Body") as Border;
            if (body != null)
            {
                body.Child = grid;
            }
        }

        public void SendOk()
        {
            OnCompleted(new PopUpEventArgs<object, PopUpResult> { PopUpResult = PopUpResult.Ok, Result = Value });
        }

        public void SendCancel()
        {
            OnCompleted(new PopUpEventArgs<object, PopUpResult> { PopUpResult = PopUpResult.Cancelled });
        }
    }

    /// <summary>
    /// The body's parent inside a MyPrompt, so that the body can reach its prompt.
    /// </summary>
    public class MyPromptGrid : Grid
    {
        public MyPromptGrid(MyPrompt prompt)
        {
            Prompt = prompt;
            Background = (Brush)Application.Current.Resources["PhoneChromeBrush"];
        }

        public MyPrompt Prompt { get; private set; }
    }
}
