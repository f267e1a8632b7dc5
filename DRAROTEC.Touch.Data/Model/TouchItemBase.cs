using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DRAROTEC.Touch.Data
{
    /// <summary>
    /// Base of the model items the windows bind to: change notification, the text a list shows
    /// (ItemDescr), a free Tag, and the new/modified state the saves read. A change made through
    /// Set marks the item modified; loads clear the mark when they are done.
    /// </summary>
    public class TouchItemBase : INotifyPropertyChanged
    {
        private string m_sItemDescr = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string strPropName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strPropName));
        }

        protected void Set<T>(ref T field, T value, [CallerMemberName] string strPropName = null)
        {
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            IsModified = true;
            OnPropertyChanged(strPropName);
        }

        public virtual string ItemDescr
        {
            get { return m_sItemDescr; }
            set { m_sItemDescr = value; OnPropertyChanged(nameof(ItemDescr)); }
        }

        public object Tag { get; set; }

        public bool IsNew { get; set; }

        public bool IsModified { get; set; }

        public override string ToString()
        {
            return ItemDescr;
        }
    }

    /// <summary>List of items for combo boxes and pop-ups (vehicles, customers, cubes, paints).</summary>
    public class ItemBaseList : ObservableCollection<TouchItemBase>
    {
        public ItemBaseList()
        {
        }

        /// <summary>The paint types: every one for Tutti, otherwise only the one given. NB is never listed.</summary>
        public ItemBaseList(SmaltoTypes filtro)
        {
            foreach (SmaltoTypes st in Enum.GetValues(typeof(SmaltoTypes)))
            {
                if (st != SmaltoTypes.NB && st != SmaltoTypes.Tutti && (filtro == SmaltoTypes.Tutti || filtro == st))
                {
                    Add(new TouchItemBase { ItemDescr = st.ToString(), Tag = st });
                }
            }
        }
    }

    /// <summary>Colored text for the message boxes, which show a small HTML subset.</summary>
    internal static class Html
    {
        internal static string Colored(string strText, string strColor)
        {
            return "<font color=\"" + strColor + "\">" + System.Net.WebUtility.HtmlEncode(strText ?? string.Empty) + "</font>";
        }

        internal static string Info(string strLabel, string strValue, string strLabelColor, string strTextColor)
        {
            return Colored(strLabel + ": ", strLabelColor) + Colored(strValue, strTextColor);
        }
    }
}
