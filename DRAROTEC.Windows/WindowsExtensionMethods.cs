using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DRAROTEC.Windows
{
    public static class WindowsExtensionMethods
    {
        /// <summary>
        /// The nearest element of type t holding o (o itself when it is one), going up the visual
        /// tree, and the logical tree where the visual one ends (a Run, a popup); null when there is none.
        /// </summary>
        public static object GetVisualTreeObjectParent(object o, Type t)
        {
            DependencyObject dob = o as DependencyObject;
            while (dob != null && !t.IsInstanceOfType(dob))
            {
                DependencyObject parent = (dob is Visual || dob is System.Windows.Media.Media3D.Visual3D) ? VisualTreeHelper.GetParent(dob) : null;
                dob = parent ?? LogicalTreeHelper.GetParent(dob);
            }
            return dob;
        }

        /// <summary>The item of the list's row that holds the element (e.g. a combo box in the row's template); null when none.</summary>
        public static object GetListBoxItem(this ListBox lb, object element)
        {
            DependencyObject dob = element as DependencyObject;
            ListBoxItem lbi = dob == null ? null : ItemsControl.ContainerFromElement(lb, dob) as ListBoxItem;
            if (lbi == null)
            {
                return null;
            }
            object item = lb.ItemContainerGenerator.ItemFromContainer(lbi);
            return item == DependencyProperty.UnsetValue ? null : item;
        }

        /// <summary>
        /// Clears the selection and shows the hint as the combo's text (the text shows when the
        /// combo is editable; IsReadOnly keeps the user from typing).
        /// </summary>
        public static void UnselectItem(this ComboBox cb, string strHint)
        {
            cb.SelectedIndex = -1;
            cb.Text = strHint;
        }

        /// <summary>Sends the element a key press, as if the key had been pressed while it had the focus.</summary>
        public static void RaiseKeyboardRoutedEvent(this UIElement element, Key key)
        {
            PresentationSource source = PresentationSource.FromVisual(element);
            if (source == null)
            {
                return;
            }
            element.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, source, Environment.TickCount, key) { RoutedEvent = Keyboard.KeyDownEvent });
        }
    }
}
