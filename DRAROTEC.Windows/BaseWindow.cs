using System.Text;
using System.Windows;

namespace DRAROTEC.Windows
{
    /// <summary>
    /// Base of the products' dialogs: whether the set-up in the constructor failed, and the
    /// messages the dialog leaves for its caller to show once it is closed.
    /// </summary>
    public class BaseWindow : Window
    {
        /// <summary>Set by the constructor when a load failed; the caller then does not show the window.</summary>
        public bool HasErrorsOnInit { get; set; }

        public StringBuilder ResultMessage { get; } = new StringBuilder();

        public bool HasMessages
        {
            get { return ResultMessage.Length > 0; }
        }

        public string Messages
        {
            get { return ResultMessage.ToString(); }
        }
    }
}
