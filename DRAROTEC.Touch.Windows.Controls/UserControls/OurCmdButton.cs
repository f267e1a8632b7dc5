using System.Windows;
using System.Windows.Controls;

namespace DRAROTEC.Touch.Windows.Controls.UserControls
{
    /// <summary>
    /// The touch programs' command button: a click also raises CmdBtnClick, which bubbles up to the
    /// window with the button as its source, so one window handler serves every button (by Name or Tag).
    /// </summary>
    public class OurCmdButton : Button
    {
        public static readonly RoutedEvent CmdBtnClickEvent =
            EventManager.RegisterRoutedEvent("CmdBtnClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(OurCmdButton));

        public event RoutedEventHandler CmdBtnClick
        {
            add { AddHandler(CmdBtnClickEvent, value); }
            remove { RemoveHandler(CmdBtnClickEvent, value); }
        }

        protected override void OnClick()
        {
            base.OnClick();
            RaiseEvent(new RoutedEventArgs(CmdBtnClickEvent, this));
        }
    }
}
