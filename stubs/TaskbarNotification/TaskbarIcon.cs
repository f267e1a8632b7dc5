// Stand-in for Hardcodet.Wpf.TaskbarNotification.TaskbarIcon and BalloonIcon (NotifyIcon for WPF):
// no tray icon is made; a balloon tip is shown as a small window with its title and text (no icon), a click on
// it raises TrayBalloonTipClicked and its closing raises TrayBalloonTipClosed. The XAML namespace
// http://www.hardcodet.net/taskbar resolves to this assembly.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.hardcodet.net/taskbar", "Hardcodet.Wpf.TaskbarNotification")]

namespace Hardcodet.Wpf.TaskbarNotification
{
    public enum BalloonIcon
    {
        Info
    }

    public class TaskbarIcon : FrameworkElement
    {
        public static readonly RoutedEvent TrayBalloonTipClickedEvent = EventManager.RegisterRoutedEvent(
            "TrayBalloonTipClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TaskbarIcon));

        public static readonly RoutedEvent TrayBalloonTipClosedEvent = EventManager.RegisterRoutedEvent(
            "TrayBalloonTipClosed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TaskbarIcon));

        public event RoutedEventHandler TrayBalloonTipClicked
        {
            add { AddHandler(TrayBalloonTipClickedEvent, value); }
            remove { RemoveHandler(TrayBalloonTipClickedEvent, value); }
        }

        public event RoutedEventHandler TrayBalloonTipClosed
        {
            add { AddHandler(TrayBalloonTipClosedEvent, value); }
            remove { RemoveHandler(TrayBalloonTipClosedEvent, value); }
        }

        public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
        {
            var balloon = new Window
            {
                Title = title,
                Content = new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(10) },
                Width = 320,
                SizeToContent = SizeToContent.Height,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Topmost = true,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            balloon.Closed += (s, e) => RaiseEvent(new RoutedEventArgs(TrayBalloonTipClosedEvent, this));
            balloon.MouseLeftButtonUp += (s, e) =>
            {
                balloon.Close();
                RaiseEvent(new RoutedEventArgs(TrayBalloonTipClickedEvent, this));
            };
            balloon.Show();
        }
    }
}
