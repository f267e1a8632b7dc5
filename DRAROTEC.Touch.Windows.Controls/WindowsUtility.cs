using System.Windows.Threading;

namespace DRAROTEC.Touch.Windows
{
    public static class WindowsUtility
    {
        /// <summary>What to do with a window's inactivity ("hiding") timer.</summary>
        public enum TimerOpActions
        {
            RESTART_HIDING_TIMER,
            START_LONG_HIDING_TIMER,
            STOP_TIMERS
        }

        /// <summary>Lets the dispatcher run what is queued above background priority (layout, rendering) before going on.</summary>
        public static void AllowUIToUpdate()
        {
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(o =>
            {
                frame.Continue = false;
                return null;
            }), null);
            Dispatcher.PushFrame(frame);
        }
    }
}
