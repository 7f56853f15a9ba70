// Stand-in for the Windows Phone runtime (Silverlight's System.Windows): only the members that
// the app's classes call, so that they build and run on .NET. The phone app uses the real ones.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        private static readonly Application current = new Application();
        public static Application Current { get { return current; } }

        /// <summary>The theme's resources, as the phone's dark theme gives them.</summary>
        public Dictionary<object, object> Resources { get; } = new Dictionary<object, object>
        {
            { "PhoneForegroundBrush", new SolidColorBrush(Colors.White) }
        };
    }

    public class Deployment
    {
        private static readonly Deployment current = new Deployment();
        public static Deployment Current { get { return current; } }
        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }
}

namespace System.Windows.Threading
{
    /// <summary>Runs each action on a pool thread, one at a time, as the UI thread would.</summary>
    public class Dispatcher
    {
        private readonly object gate = new object();

        public void BeginInvoke(Action a)
        {
            ThreadPool.QueueUserWorkItem(_ => { lock (gate) { a(); } });
        }
    }

    /// <summary>Raises Tick every Interval, through the dispatcher, from Start on.</summary>
    public class DispatcherTimer
    {
        private Timer timer;
        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;

        public void Start()
        {
            timer = new Timer(_ => Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                EventHandler tick = Tick;
                if (tick != null && timer != null) tick(this, EventArgs.Empty);
            }), null, Interval, Interval);
        }

        public void Stop()
        {
            timer.Dispose();
            timer = null;
        }
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public static class Colors
    {
        public static Color Green { get { return Color.FromArgb(255, 0, 128, 0); } }
        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
    }

    public class Brush
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; }
    }
}

// Imported by the app's classes; nothing in them is used here.
namespace System.Windows.Controls { }
namespace Microsoft.Phone.Shell { }
