/*
 * Turns a WPF TextBox into masked input through attached properties. Mask picks a mode: the exact
 * time mask hh\:mm, a .NET numeric format string, or any other string that compiles as a regular
 * expression. ValueType, MinimumValue and MaximumValue steer numeric input. A non-empty Mask hooks
 * keyboard, text-input, text-changed, focus and paste events, and the keyboard, text and focus
 * handlers dispatch in the order hour, number, regular expression. Preview handlers build the new
 * text, assign it, place the caret and usually mark the event handled. Assigning Text raises
 * TextChanged, which reformats numbers, and ValidateLimits clamps typed and pasted values.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DRAROTEC.Windows.Controls
{
    /// <summary>
    /// Derives from DependencyObject only as the owner of the attached properties; every member is
    /// static, so all per-box state lives in the property values set on each TextBox.
    /// </summary>
    public class TextBoxMaskBehavior : DependencyObject
    {
        /// <summary>
        /// NaN is the "no minimum" default; with it ValidateLimits falls back to Int32.MinValue for
        /// Integer or to the fixed negative double bound for Double.
        /// </summary>
        public static readonly DependencyProperty MinimumValueProperty =
        DependencyProperty.RegisterAttached("MinimumValue", typeof(Double), typeof(TextBoxMaskBehavior),
            new FrameworkPropertyMetadata(Double.NaN, MinimumValueChangedCallback));

        public static double GetMinimumValue(DependencyObject obj)
        {
            return (double)obj.GetValue(MinimumValueProperty);
        }

        public static void SetMinimumValue(DependencyObject obj, double value)
        {
            obj.SetValue(MinimumValueProperty, value);
        }
        /// <summary>
        /// Runs whenever MinimumValue changes on a box and rejects a minimum the current ValueType
        /// cannot hold. For example, -3e9 on an Integer box throws because it lies below
        /// Int32.MinValue (-2147483648); a NoNumeric box is not checked.
        /// </summary>
        private static void MinimumValueChangedCallback(DependencyObject d,
    DependencyPropertyChangedEventArgs e)
        {
            TextBox _this = d as TextBox;
            ValueTypes vt = GetValueType(_this);
            Double min = GetMinimumValue(_this);
            // Double.Equals treats NaN as equal to NaN while == would not, so this test is how the
            // unset default is detected.
            if (!min.Equals(Double.NaN))
            {
                switch (vt)
                {
                    case ValueTypes.Integer:
                        if (min < Convert.ToDouble(Int32.MinValue))
                            throw new ArgumentOutOfRangeException("Overflow, minimum: " + Int32.MinValue);
                        break;
                    case ValueTypes.Double:
                        if (min < -1.7976931348623156E+306)
                            throw new ArgumentOutOfRangeException("Overflow, minimum: " + (-1.7976931348623156E+306));
                        break;
                }
            }
            ValidateTextBox(_this);
        }

        /// <summary>
        /// Mirror of MinimumValue: NaN means no maximum, so ValidateLimits uses Int32.MaxValue or
        /// the fixed positive double bound instead.
        /// </summary>
        public static readonly DependencyProperty MaximumValueProperty =
            DependencyProperty.RegisterAttached("MaximumValue", typeof(Double), typeof(TextBoxMaskBehavior),
                new FrameworkPropertyMetadata(Double.NaN, MaximumValueChangedCallback));

        public static double GetMaximumValue(DependencyObject obj)
        {
            return (double)obj.GetValue(MaximumValueProperty);
        }

        public static void SetMaximumValue(DependencyObject obj, double value)
        {
            obj.SetValue(MaximumValueProperty, value);
        }
        /// <summary>
        /// Rejects a maximum beyond what the ValueType can hold. For example, 3e9 on an Integer box
        /// exceeds Int32.MaxValue (2147483647) and throws.
        /// </summary>
        private static void MaximumValueChangedCallback(DependencyObject d,
    DependencyPropertyChangedEventArgs e)
        {
            TextBox _this = d as TextBox;
            ValueTypes vt = GetValueType(_this);
            Double max = GetMaximumValue(_this);
            if (!max.Equals(Double.NaN))
            {
                switch (vt)
                {
                    case ValueTypes.Integer:
                        if (max > Convert.ToDouble(Int32.MaxValue))
                            throw new ArgumentOutOfRangeException("Overflow, maximum: " + Int32.MaxValue);
                        break;
                    case ValueTypes.Double:
                        if (max > 1.7976931348623156E+306)
                            throw new ArgumentOutOfRangeException("Overflow, maximum: " + 1.7976931348623156E+306);
                        break;
                }
            }
            ValidateTextBox(_this);
        }

        /// <summary>
        /// The mask string chooses the editing mode, and its change callback is the only place
        /// where the event handlers get attached.
        /// </summary>
        public static readonly DependencyProperty MaskProperty =
    DependencyProperty.RegisterAttached("Mask", typeof(string), typeof(TextBoxMaskBehavior), new
        FrameworkPropertyMetadata(MaskChangedCallback));

        public static string GetMask(DependencyObject obj)
        {
            return (string)obj.GetValue(MaskProperty);
        }

        public static void SetMask(DependencyObject obj, string value)
        {
            obj.SetValue(MaskProperty, value);
        }

        private static void MaskChangedCallback(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // The handlers of the previous mask come off first, so setting Mask a second time
            // does not add them again and an empty mask leaves none.
            if (d is TextBox)
            {
                (d as TextBox).PreviewTextInput -= new
                    TextCompositionEventHandler(TextBox_PreviewTextInput);
                (d as TextBox).TextChanged -= new
                    TextChangedEventHandler(TextBox_TextChanged);
                (d as TextBox).PreviewKeyDown -= new
                    KeyEventHandler(TextBox_PreviewKeyDown);
                (d as TextBox).GotKeyboardFocus -= new
                    KeyboardFocusChangedEventHandler(TextBox_GotKeyboardFocus);
                DataObject.RemovePastingHandler(d as TextBox, new
                    DataObjectPastingEventHandler(TextBoxPastingEventHandler));
            }
            // Objects other than a TextBox get no handlers at all.
            TextBox _this = d as TextBox;
            if (_this == null)
                return;

            // Any mask other than the empty string attaches one copy of each handler. The mode is
            // looked up again on every event, so switching between two non-empty masks needs no
            // rewiring.
            if (String.Empty != (string)e.NewValue)
            {
                _this.PreviewTextInput += new TextCompositionEventHandler(TextBox_PreviewTextInput);
                _this.TextChanged += new TextChangedEventHandler(TextBox_TextChanged);
                _this.PreviewKeyDown += new KeyEventHandler(TextBox_PreviewKeyDown);
                _this.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(TextBox_GotKeyboardFocus);
                DataObject.AddPastingHandler(_this, new
                    DataObjectPastingEventHandler(TextBoxPastingEventHandler));
            }
            ValidateTextBox(_this);
        }

        /// <summary>
        /// ValueType decides which characters IsSymbolValid lets through and which parse and clamp
        /// rules ValidateLimits and ValidateValue apply.
        /// </summary>
        public static readonly DependencyProperty ValueTypeProperty =
    DependencyProperty.RegisterAttached("ValueType", typeof(ValueTypes), typeof(TextBoxMaskBehavior), new
        FrameworkPropertyMetadata(ValueTypeChangedCallback));

        public static ValueTypes GetValueType(DependencyObject obj)
        {
            return (ValueTypes)obj.GetValue(ValueTypeProperty);
        }
        public static void SetValueType(DependencyObject obj, ValueTypes value)
        {
            obj.SetValue(ValueTypeProperty, value);
        }
        private static void ValueTypeChangedCallback(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            TextBox _this = d as TextBox;
            ValidateTextBox(_this);
        }

        /// <summary>
        /// Places the caret when the box gains focus, according to the mask mode; a
        /// regular-expression mask leaves the caret where WPF put it.
        /// </summary>
        private static void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox _this = sender as TextBox;

            String mask = GetMask(_this);
            ValueTypes vt = GetValueType(_this);
            if (MaskIsHour(mask))
            {
                TextBox_GotKeyboardFocus_Time(sender, e);
                return;
            }
            if (MaskIsNumber(mask))
            {
                TextBox_GotKeyboardFocus_Number(sender, e);
                return;
            }
            if (MaskIsRegularExpression(mask))
            {
                return;
            }
        }
        /// <summary>
        /// Puts the caret right before the decimal separator if there is one, else at the end, so
        /// typed digits land in the integer part. Example: "1,234.50" in a culture using '.' puts
        /// the caret at index 5.
        /// </summary>
        private static void TextBox_GotKeyboardFocus_Number(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox _this = sender as TextBox;

            #region Assign the cursor to the end or before the point decimal if it exists
            if (_this.Text.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
            {
                _this.CaretIndex = _this.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                return;
            }
            _this.CaretIndex = _this.Text.Length;
            #endregion
        }
        /// <summary>
        /// Overwrite typing in TextBox_PreviewTextInput_Time starts at the caret, so index 0 makes
        /// the first typed digit replace the first hour digit.
        /// </summary>
        private static void TextBox_GotKeyboardFocus_Time(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox _this = sender as TextBox;

            #region Ensure that the cursor assign at the beginning
            _this.CaretIndex = 0;
            #endregion
        }

        /// <summary>
        /// Dispatches key presses by mask mode. Only Space, Backspace and Delete get special
        /// treatment below; other keys are left to the TextBox.
        /// </summary>
        private static void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox _this = sender as TextBox;
            String mask = GetMask(_this);
            if (MaskIsHour(mask))
            {
                TextBox_PreviewKeyDown_Time(sender, e);
                return;
            }
            if (MaskIsNumber(mask))
            {
                TextBox_PreviewKeyDown_Number(sender, e);
                return;
            }
            if (MaskIsRegularExpression(mask))
            {
                TextBox_PreviewKeyDown_RegularExpression(sender, e);
                return;
            }
        }
        /// <summary>
        /// Backspace and Delete in numeric mode work on the text with group separators removed.
        /// They then place the caret by its distance from the right end, because TextChanged
        /// re-inserts separators on the left and shifts every index there.
        /// </summary>
        private static void TextBox_PreviewKeyDown_Number(object sender, KeyEventArgs e)
        {
            ValueTypes vt = GetValueType(sender as TextBox);

            #region Spacebar
            // A space would not parse as a number, so it is swallowed unless the type is
            // NoNumeric.
            if (vt != ValueTypes.NoNumeric && Key.Space == e.Key)
            {
                e.Handled = true;
                return;
            }
            #endregion

            #region Back
            if (Key.Back == e.Key)
            {
                TextBox _this = sender as TextBox;

                #region Empty Selection (SelectionLength = 0)

                if (_this.SelectionLength == 0)
                {
                    // Backspace right after the decimal separator only moves the caret left over
                    // it, so the separator itself cannot be deleted this way.
                    if (0 < _this.CaretIndex)
                    {
                        if (NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == _this.Text.Substring(_this.CaretIndex - 1, 1))
                        {
                            _this.CaretIndex -= 1;
                            e.Handled = true;
                            return;
                        }
                        // In the fraction part, the character before the caret is removed and a
                        // "0" is appended so the number of decimals stays fixed. Example: "12.345"
                        // with caret 5 becomes "12.350" with caret 4.
                        if (_this.Text.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                            && _this.CaretIndex > _this.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) + 1)
                        {
                            Int32 ci = _this.CaretIndex;
                            _this.Text = _this.Text.Substring(0, _this.CaretIndex - 1) + _this.Text.Substring(_this.CaretIndex) + "0";
                            _this.CaretIndex = ci - 1;
                            e.Handled = true;
                            return;
                        }
                    }
                }

                #endregion

                #region With Selection (SelectionLength > 0)

                // Reached for a selection, or for an empty selection in the integer part. Indices
                // are mapped into the separator-free string by subtracting the group separators
                // found left of the caret.
                if (0 < _this.CaretIndex)
                {
                    if (0 < _this.SelectionLength)
                    {
                        Int32 selStart;
                        Int32 previousToRightOfString;

                        // Selected characters are removed, but a decimal separator inside the
                        // selection is kept. Example with ',' grouping and '.' decimal: "1,234.56"
                        // with "234.5" selected (start 2) gives "1" + "." + "6" = "1.6", and the
                        // caret goes to the separator.
                        selStart = _this.SelectionStart;
                        previousToRightOfString = _this.Text.Length - selStart - _this.SelectionLength;
                        String leftString = _this.Text.Substring(0, selStart);
                        String leftStringWithoutSeparators = leftString.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, String.Empty);

                        String selectedString = _this.Text.Substring(selStart, _this.SelectionLength);
                        String selectedStringWithoutSeparators = selectedString.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, String.Empty);

                        String str = _this.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, String.Empty);
                        // The three parts are the separator-free text left of the selection, the
                        // kept decimal separator if any, and the text right of the selection. The
                        // right part starts after the selection length minus the group separators
                        // inside the selection.
                        str = str.Substring(0, selStart - (leftString.Length - leftStringWithoutSeparators.Length)) +
                            (selectedStringWithoutSeparators.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) ?
                            NumberFormatInfo.CurrentInfo.NumberDecimalSeparator : String.Empty) +
                            str.Substring(selStart - (leftString.Length - leftStringWithoutSeparators.Length) + _this.SelectionLength
                            - (selectedString.Length - selectedStringWithoutSeparators.Length));
                        _this.Text = str;
                        if (selectedStringWithoutSeparators.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                        {
                            selStart = _this.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                        }
                        else
                        {
                            // The caret keeps its distance from the right end. Text.Length is read
                            // after the assignment, so it already includes any reformatting done
                            // by TextChanged.
                            selStart = _this.Text.Length - previousToRightOfString;
                        }
                        if (selStart < 0)
                        {
                            selStart = 0;
                        }
                        _this.CaretIndex = selStart;
                        e.Handled = true;
                        return;
                    }
                    else
                    {
                        Int32 selStart;
                        Int32 previousToRightOfString;

                        // Example: "1,234" with caret 3 (after '2') has one separator to its left,
                        // so the separator-free index is 2. Removing index 1 of "1234" gives
                        // "134", and previousToRightOfString 2 puts the caret at 1, before '3'.
                        selStart = _this.CaretIndex;
                        previousToRightOfString = _this.Text.Length - selStart;
                        String leftString = _this.Text.Substring(0, selStart);
                        String leftStringWithoutSeparators = leftString.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, String.Empty);

                        String str = _this.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, String.Empty);
                        str = str.Substring(0, selStart - (leftString.Length - leftStringWithoutSeparators.Length) - 1) +
                            str.Substring(selStart - (leftString.Length - leftStringWithoutSeparators.Length));
                        _this.Text = str;
                        selStart = _this.Text.Length - previousToRightOfString;
                        if (selStart < 0)
                        {
                            selStart = 0;
                        }
                        _this.CaretIndex = selStart;
                        e.Handled = true;
                        return;
                    }
                }
                #endregion
            }
            #endregion

            #region Delete
            if (Key.Delete == e.Key)
            {
                TextBox _this = sender as TextBox;

                #region Empty Selection (SelectionLength = 0)

                if (0 == _this.SelectionLength)
                {
                    if (_this.CaretIndex < _this.Text.Length)
                    {
                        // Delete right before the decimal separator only steps the caret over it.
                        if (NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == _this.Text.Substring(_this.CaretIndex, 1))
                        {
                            _this.CaretIndex += 1;
                            e.Handled = true;
                            return;
                        }
                        // Delete inside the fraction removes the character at the caret and
                        // appends "0", keeping the decimal count. Example: "12.345" with caret 4
                        // becomes "12.350", and the caret stays at 4.
                        if (_this.Text.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) &&
                            _this.CaretIndex > _this.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                        {
                            Int32 ci = _this.CaretIndex;
                            _this.Text = _this.Text.Substring(0, ci) + _this.Text.Substring(ci + 1) +
                                "0";
                            _this.CaretIndex = ci;
                            e.Handled = true;
                            return;
                        }
                    }
                }

                #endregion

                #region With Selection (SelectionLength > 0)

                if (0 < _this.SelectionLength)
                {
                    Int32 selStart;
                    Int32 previousToRightOfString;

                    selStart = _this.SelectionStart;
                    previousToRightOfString = _this.Text.Length - selStart - _this.SelectionLength;
                    String leftString = _this.Text.Substring(0, selStart);
                    String leftStringWithoutSeparators = leftString.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, String.Empty);

                    String selectedString = _this.Text.Substring(selStart, _this.SelectionLength);
                    String selectedStringWithoutSeparators = selectedString.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, String.Empty);

                    String str = _this.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, String.Empty);
                    str = str.Substring(0, selStart - (leftString.Length - leftStringWithoutSeparators.Length)) +
                        (selectedStringWithoutSeparators.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) ?
                        NumberFormatInfo.CurrentInfo.NumberDecimalSeparator : String.Empty) +
                        str.Substring(selStart - (leftString.Length - leftStringWithoutSeparators.Length) + _this.SelectionLength
                        - (selectedString.Length - selectedStringWithoutSeparators.Length));
                    // A result made only of the decimal separator, such as "." left after deleting
                    // all of "1.5", becomes empty; TextChanged then writes "0" into the emptied
                    // box.
                    str = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == str ? String.Empty : str;
                    _this.Text = str;

                    if (selectedStringWithoutSeparators.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                    {
                        selStart = _this.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                    }
                    else
                    {
                        selStart = _this.Text.Length - previousToRightOfString;
                    }
                    if (selStart < 0)
                    {
                        selStart = 0;
                    }
                    _this.CaretIndex = selStart;
                    e.Handled = true;
                    return;
                }
                else
                {
                    if (_this.CaretIndex < _this.Text.Length)
                    {
                        Int32 selStart = _this.CaretIndex;
                        Int32 previousToRight;

                        // previousToRight counts the characters right of the deleted one. It drops
                        // by one when the character at the caret is a group separator, because the
                        // separator-free string then loses the digit after it. Example: "1,234"
                        // with caret 1 gives 2, "134" and a caret at 1.
                        previousToRight = _this.Text.Length - selStart - 1;
                        if (NumberFormatInfo.CurrentInfo.NumberGroupSeparator == _this.Text.Substring(selStart, 1))
                        {
                            previousToRight--;
                        }

                        String leftString = _this.Text.Substring(0, selStart);
                        String leftStringWithoutSeparators = leftString.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, String.Empty);

                        String str = _this.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, String.Empty);
                        str = str.Substring(0, selStart - (leftString.Length - leftStringWithoutSeparators.Length))
                            + str.Substring(selStart - (leftString.Length - leftStringWithoutSeparators.Length) + 1);
                        _this.Text = str;
                        selStart = _this.Text.Length - previousToRight;
                        if (selStart < 0)
                        {
                            selStart = 0;
                        }
                        _this.CaretIndex = selStart;
                        e.Handled = true;
                        return;
                    }
                }
                #endregion
            }
            #endregion

            // Keys not handled above go to the TextBox's default handling, including Backspace at
            // index 0 with nothing selected.
            e.Handled = false;
        }
        /// <summary>
        /// Time-mode editing keeps the text length fixed: deleted digits become '0' and the time
        /// separator is stepped over rather than removed.
        /// </summary>
        private static void TextBox_PreviewKeyDown_Time(object sender, KeyEventArgs e)
        {
            ValueTypes vt = GetValueType(sender as TextBox);

            #region Spacebar
            if (vt != ValueTypes.NoNumeric && Key.Space == e.Key)
            {
                e.Handled = true;
                return;
            }
            #endregion

            #region Back
            if (Key.Back == e.Key)
            {
                TextBox _this = sender as TextBox;

                #region Empty Selection (SelectionLength = 0)

                if (_this.SelectionLength == 0)
                {
                    if (_this.CaretIndex > 0 &&
                        _this.Text.Substring(_this.CaretIndex - 1, 1) == DateTimeFormatInfo.CurrentInfo.TimeSeparator)
                    {
                        _this.CaretIndex -= 1;
                        e.Handled = true;
                        return;
                    }
                }

                #endregion

                #region With Selection (SelectionLength > 0)

                // Every digit inside the selection is replaced by '0' while separators stay.
                // Example: "12:34" with "2:3" selected gives "10:04", with the caret at the
                // selection start.
                if (_this.SelectionLength > 0)
                {
                    Int32 selStart;

                    selStart = _this.SelectionStart;
                    String str = _this.Text.Substring(0, selStart) +
                        Regex.Replace(_this.Text.Substring(selStart, _this.SelectionLength), @"\d", "0") +
                        _this.Text.Substring(selStart + _this.SelectionLength);
                    _this.Text = str;
                    _this.CaretIndex = selStart;
                    e.Handled = true;
                    return;
                }
                else
                {
                    // Example: "12:34" with caret 2 gives "10:34" and caret 1.
                    if (_this.CaretIndex > 0 && _this.SelectionLength == 0)
                    {
                        Int32 selStart = _this.CaretIndex;
                        String str = _this.Text;
                        str = str.Substring(0, selStart - 1) + "0" + str.Substring(selStart);
                        _this.Text = str;
                        selStart--;
                        if (selStart < 0)
                        {
                            selStart = 0;
                        }
                        _this.CaretIndex = selStart;
                        e.Handled = true;
                        return;
                    }
                }
                #endregion
            }
            #endregion

            #region Delete
            if (Key.Delete == e.Key)
            {
                TextBox _this = sender as TextBox;

                #region Empty Selection (SelectionLength = 0)

                if (_this.SelectionLength == 0)
                {
                    if (_this.CaretIndex < _this.Text.Length &&
                        _this.Text.Substring(_this.CaretIndex, 1) == DateTimeFormatInfo.CurrentInfo.TimeSeparator)
                    {
                        _this.CaretIndex += 1;
                        e.Handled = true;
                        return;
                    }
                }

                #endregion

                #region With Selection (SelectionLength > 0)

                // Reached for any selection, and for an empty selection not on a separator. With
                // nothing selected the replaced span is empty, so the text is unchanged, the caret
                // keeps its offset from the right and the key is swallowed.
                Int32 selStart;
                Int32 previousToRightOfString;

                selStart = _this.SelectionStart;
                previousToRightOfString = _this.Text.Length - selStart - _this.SelectionLength;
                String str = _this.Text.Substring(0, selStart) +
                    Regex.Replace(_this.Text.Substring(selStart, _this.SelectionLength), @"\d", "0") +
                    _this.Text.Substring(selStart + _this.SelectionLength);
                _this.Text = str;
                selStart = _this.Text.Length - previousToRightOfString;
                if (selStart < 0)
                {
                    selStart = 0;
                }
                _this.CaretIndex = selStart;
                e.Handled = true;
                return;
                #endregion
            }
            #endregion
            e.Handled = false;
        }
        /// <summary>
        /// Edits in regular-expression mode are applied only if the whole resulting text matches.
        /// \A and \z anchor the mask to the full string, so a partial match does not count.
        /// </summary>
        private static void TextBox_PreviewKeyDown_RegularExpression(object sender, KeyEventArgs e)
        {
            TextBox _this = sender as TextBox;
            String mask = GetMask(_this);
            String regex = @"\A" + mask + @"\z";

            #region Back
            // Backspace is marked handled even when the result does not match, so a rejected
            // deletion changes nothing. Example: with mask "[0-9]{3}" and text "123", removing a
            // digit leaves "12", which fails, so the text stays.
            if (e.Key == Key.Back)
            {
                if (_this.SelectionLength == 0)
                {
                    // Same separator hop as in time mode, using the culture's time separator even
                    // for a regular-expression mask.
                    if (_this.CaretIndex > 0 &&
                        _this.Text.Substring(_this.CaretIndex - 1, 1) == DateTimeFormatInfo.CurrentInfo.TimeSeparator)
                    {
                        _this.CaretIndex -= 1;
                        e.Handled = true;
                        return;
                    }
                }

                if (_this.SelectionLength > 0)
                {
                    Int32 selStart = _this.SelectionStart;
                    String text = _this.Text.Substring(0, selStart) +
                        _this.Text.Substring(selStart + _this.SelectionLength);
                    if (Regex.IsMatch(text, regex))
                    {
                        _this.Text = text;
                        _this.CaretIndex = selStart;
                    }
                    e.Handled = true;
                    return;
                }
                else
                {
                    if (_this.CaretIndex > 0 && _this.SelectionLength == 0)
                    {
                        Int32 selStart = _this.CaretIndex;
                        String text = _this.Text; text = text.Substring(0, selStart - 1) + text.Substring(selStart);
                        if (Regex.IsMatch(text, regex))
                        {
                            _this.Text = text;
                            selStart--;
                            _this.CaretIndex = selStart;
                        }
                        e.Handled = true;
                        return;
                    }
                }
            }
            #endregion

            #region Delete
            // Delete steps over a time separator or a currency decimal separator under the caret
            // instead of removing it.
            if (e.Key == Key.Delete)
            {
                TextBox tB = sender as TextBox;

                if (tB.SelectionLength == 0)
                {
                    if (tB.CaretIndex < tB.Text.Length)
                    {
                        if (tB.Text.Substring(tB.CaretIndex, 1) == DateTimeFormatInfo.CurrentInfo.TimeSeparator)
                        {
                            tB.CaretIndex += 1;
                            e.Handled = true;
                            return;
                        }
                        if (tB.Text.Substring(tB.CaretIndex, 1) == NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator)
                        {
                            tB.CaretIndex += 1;
                            e.Handled = true;
                            return;
                        }
                    }
                }

                Int32 selStart = tB.SelectionStart;
                String text;
                if (tB.SelectionLength == 0)
                {
                    // Reached with an empty selection; the separator checks above return only when
                    // they match, so the caret-at-end case also gets here and removes nothing.
                    text = tB.Text.Substring(0, selStart) + tB.Text.Substring(Math.Min(selStart + 1, tB.Text.Length));
                }
                else
                {
                    text = tB.Text.Substring(0, selStart) + tB.Text.Substring(selStart + tB.SelectionLength);
                }
                // As with Backspace, the key is swallowed whether or not the shortened text
                // matches; on a match, the caret sits at the start of the removed span.
                if (Regex.IsMatch(text, regex))
                {
                    tB.Text = text;
                    tB.CaretIndex = selStart;
                }
                e.Handled = true;
                return;
            }
            #endregion

            e.Handled = false;
        }

        private static void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            String mask = GetMask(sender as TextBox);
            if (MaskIsHour(mask))
            {
                TextBox_TextChanged_Time(sender, e); return;
            }
            if (MaskIsNumber(mask))
            {
                TextBox_TextChanged_Number(sender, e); return;
            }
            if (MaskIsRegularExpression(mask))
            {
                TextBox_TextChanged_RegularExpression(sender, e); return;
            }
        }
        /// <summary>
        /// Reformats the whole numeric text with the mask after every change. Example with Double
        /// and mask "N2" in a culture using ',' and '.': "1234.5" becomes "1,234.50". Assigning
        /// Text here raises TextChanged again; for a mask such as N2, that pass yields the same
        /// string.
        /// </summary>
        private static void TextBox_TextChanged_Number(object sender, TextChangedEventArgs e)
        {
            TextBox _this = sender as TextBox;

            // Group separators are removed before parsing, so Parse does not depend on where the
            // old grouping placed them.
            String groupSeparatorText = _this.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, String.Empty);
            String mask = GetMask(_this);
            ValueTypes vt = GetValueType(_this);

            #region format for group separator when a numeric mask exists
            // MaskIsNumber accepts only non-empty masks, so this holds whenever the dispatcher
            // leads here.
            if (mask.Length > 0)
            {
                if (0 < _this.Text.Length)
                {
                    if (vt.Equals(ValueTypes.Integer))
                    {
                        // The mask becomes the format string of a composite format item, e.g. mask
                        // "N0" becomes "{0:N0}", so 12345 is shown as "12,345" in the current
                        // culture.
                        _this.Text = String.Format("{0:" + mask + "}", Int32.Parse(groupSeparatorText));
                        e.Handled = true;
                    }
                    else
                    {
                        // Double values use the same composite format item as integers; "N2"
                        // renders 3.5 as "3.50".
                        _this.Text = String.Format("{0:" + mask + "}", Double.Parse(groupSeparatorText));
                        e.Handled = true;
                    }
                }
                else
                {
                    // An emptied numeric box shows "0" instead of staying blank.
                    _this.Text = "0";
                    e.Handled = true;
                }
            }
            #endregion
        }
        /// <summary>
        /// Normalizes parsable text to the mask. For example, "7:5" parses as 7 hours 5 minutes and
        /// becomes "07:05"; text that does not parse is left as it is.
        /// </summary>
        private static void TextBox_TextChanged_Time(object sender, TextChangedEventArgs e)
        {
            TextBox _this = sender as TextBox;

            String mask = GetMask(_this);
            TimeSpan time;
            if (TimeSpan.TryParse(_this.Text, out time))
            {
                _this.Text = time.ToString(mask);
            }
            e.Handled = true;
        }
        private static void TextBox_TextChanged_RegularExpression(object sender, TextChangedEventArgs e)
        {
            TextBox _this = sender as TextBox;
            String mask = GetMask(_this);
            String regex = @"\A" + mask + @"\z";
            Regex.IsMatch(_this.Text, regex);
            e.Handled = true;
        }

        private static void ValidateTextBox(TextBox _this)
        {
        }
        /// <summary>
        /// Pasting does not insert at the caret: the clipboard text is validated as a whole and, if
        /// it yields a value, replaces the entire text. Example: Integer with MaximumValue 100 and
        /// clipboard " 250 " gives "100".
        /// </summary>
        private static void TextBoxPastingEventHandler(Object sender, DataObjectPastingEventArgs e)
        {
            TextBox _this = sender as TextBox;
            String pastedText = e.DataObject.GetData(typeof(String)) as String;
            String validValue = ValidateValue(GetMask(_this), GetValueType(_this), pastedText,
                GetMinimumValue(_this),
                    GetMaximumValue(_this));
            // An empty result means the pasted text was rejected, so the current text is kept.
            if (!string.IsNullOrEmpty(validValue)) _this.Text = validValue;
            // Cancelling stops the default paste from inserting the raw clipboard text as well.
            e.CancelCommand();
            e.Handled = true;
        }
        private static void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            String mask = GetMask(sender as TextBox);
            if (MaskIsHour(mask))
            {
                TextBox_PreviewTextInput_Time(sender, e);
                return;
            }
            if (MaskIsNumber(mask))
            {
                TextBox_PreviewTextInput_Number(sender, e);
                return;
            }
            if (MaskIsRegularExpression(mask))
            {
                TextBox_PreviewTextInput_RegularExpression(sender, e);
                return;
            }
        }
        /// <summary>
        /// Builds the candidate numeric text for a typed character without group separators, clamps
        /// it, assigns it and restores the caret by its distance from the right end. Handled is set
        /// true at the end even for rejected symbols, so the TextBox does not insert the character
        /// on its own.
        /// </summary>
        private static void TextBox_PreviewTextInput_Number(object sender, TextCompositionEventArgs e)
        {
            TextBox _this = sender as TextBox;
            Boolean validSymbol = IsSymbolValid(GetMask(_this), e.Text, GetValueType(_this));
            bool typedTextInserted = false;
            bool selectionContainsDecimal = false;

            if (validSymbol)
            {
                String groupSeparatorText = _this.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, String.Empty);
                String str = String.Empty;
                Boolean selectedKeyPressInTextChange = false;
                Int32 positionOld = _this.CaretIndex;
                Int32 previousToRightOfString = 0;

                // Typing the decimal separator inserts nothing; it only moves the caret just past
                // the existing separator. Example: "1,234.50" gives previousToRightOfString 2, so
                // after reformatting the caret sits at 6, right after '.'.
                if (e.Text == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                {
                    Int32 decimalPosition = _this.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) + 1;
                    previousToRightOfString = _this.Text.Length - decimalPosition;
                    str = groupSeparatorText;
                    selectedKeyPressInTextChange = true;
                }
                // The negative sign toggles. Typed into a negative number it removes the sign;
                // otherwise it prefixes one, so "1,234" becomes "-1,234". The caret keeps its
                // distance from the right end.
                if (!selectedKeyPressInTextChange && e.Text == NumberFormatInfo.CurrentInfo.NegativeSign)
                {
                    if (_this.Text.Contains(NumberFormatInfo.CurrentInfo.NegativeSign))
                    {
                        previousToRightOfString = _this.Text.Length - _this.CaretIndex;
                        str = groupSeparatorText.Replace(NumberFormatInfo.CurrentInfo.NegativeSign, String.Empty);
                    }
                    else
                    {
                        previousToRightOfString = _this.Text.Length - _this.CaretIndex;
                        str = NumberFormatInfo.CurrentInfo.NegativeSign + groupSeparatorText;
                    }
                    selectedKeyPressInTextChange = true;
                }
                if (!selectedKeyPressInTextChange)
                {
                    typedTextInserted = true;
                    if (0 < _this.SelectionLength)
                    {
                        // A selection is replaced by the typed text, keeping any decimal separator
                        // from inside it; selectionContainsDecimal later puts the caret on that
                        // separator.
                        Int32 selStart = _this.SelectionStart;
                        previousToRightOfString = _this.Text.Length - selStart - _this.SelectionLength;
                        String leftString = _this.Text.Substring(0, selStart);
                        String leftStringWithoutSeparators = leftString.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, String.Empty);

                        String selectedString = _this.Text.Substring(selStart, _this.SelectionLength);
                        String selectedStringWithoutSeparators = selectedString.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, String.Empty);

                        String newText = e.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, String.Empty);

                        str = groupSeparatorText.Substring(0, selStart - (leftString.Length - leftStringWithoutSeparators.Length)) +
                            newText +
                        (selectedStringWithoutSeparators.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) ?
                            NumberFormatInfo.CurrentInfo.NumberDecimalSeparator : String.Empty) +
                            groupSeparatorText.Substring(selStart - (leftString.Length - leftStringWithoutSeparators.Length) + _this.SelectionLength
                            - (selectedString.Length - selectedStringWithoutSeparators.Length));
                        if (selectedStringWithoutSeparators.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                        {
                            selectionContainsDecimal = true;
                        }
                    }
                    else
                    {
                        // Without a selection, the text is inserted at the caret after mapping it
                        // into the separator-free string. Example with ',' grouping and mask "N0":
                        // "1,234" with caret 1 typing "5" gives "15234", shown as "15,234". The
                        // separator at the caret lowers previousToRightOfString from 4 to 3, so
                        // the caret lands at 3.
                        Int32 selStart = _this.CaretIndex;
                        previousToRightOfString = _this.Text.Length - selStart;
                        if (previousToRightOfString > 0)
                        {
                            if (NumberFormatInfo.CurrentInfo.NumberGroupSeparator == _this.Text.Substring(selStart, 1))
                            {
                                previousToRightOfString--;
                            }
                        }
                        String leftString = _this.Text.Substring(0, selStart);
                        String leftStringWithoutSeparators = leftString.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, String.Empty);
                        String newText = e.Text.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, String.Empty);

                        // Group separators in the typed text are dropped, so they never enter the
                        // value string.
                        str = groupSeparatorText.Substring(0, selStart - (leftString.Length - leftStringWithoutSeparators.Length)) +
                            newText + groupSeparatorText.Substring(selStart - (leftString.Length - leftStringWithoutSeparators.Length));
                    }
                }
                #region limits
                try
                {
                    // The candidate is parsed and clamped. A value outside the limits is replaced
                    // by the limit itself: typing "0" after "50" with maximum 100 gives "100".
                    Double newValue = Double.Parse(str);
                    Double newLimitValue = ValidateLimits(GetMinimumValue(_this), GetMaximumValue(_this), newValue,
                        GetValueType(_this));
                    #region Assig minimum or maximum value beacuse valida newValue is out without range minimum or maximum
                    if (newValue != newLimitValue)
                    {
                        // The limit is written with double.ToString in the current culture;
                        // TextChanged then reformats it with the mask.
                        str = newLimitValue.ToString();
                    }
                    #endregion
                    #region when range minimum is greater than zero and string.Isempty
                    else if (newValue == 0 && !str.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                    {
                        // A zero without a decimal separator, such as "00" or "-0", collapses to a
                        // single "0".
                        str = "0";
                    }
                    #endregion
                }
                catch
                {
                    // Text that does not parse, such as a lone "-" typed into an empty box,
                    // becomes "0".
                    str = "0";
                }
                #endregion

                _this.Text = str;

                // The caret was in the fraction part. Typing inside it advances the caret one
                // character; typing at its end restores the pre-keystroke text. Example with mask
                // "N2": "1.50" with caret 2 typing "7" gives "1.750", shown as "1.75" with caret
                // 3. With caret 4, "1.50" stays.
                if (_this.Text.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) && positionOld > _this.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                {
                    if (positionOld < _this.Text.Length)
                    {
                        if (typedTextInserted)
                        {
                            positionOld += 1;
                            previousToRightOfString = _this.Text.Length - positionOld;
                        }
                    }
                    else
                    {
                        if (typedTextInserted)
                        {
                            // groupSeparatorText is the text from before this keystroke with its
                            // group separators removed.
                            _this.Text = groupSeparatorText;
                        }
                    }
                }
                positionOld = _this.Text.Length - previousToRightOfString;
                if (positionOld < 0) positionOld = 0;

                if (selectionContainsDecimal)
                {
                    _this.CaretIndex = _this.Text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                }
                else
                {
                    _this.CaretIndex = positionOld;
                }
            }
            e.Handled = true;
        }
        /// <summary>
        /// Time mode overwrites one digit at the caret, skipping the separator, and moves the caret
        /// to the next digit. Example: "12:34" with caret 2 typing "5" writes at index 3, giving
        /// "12:54" with caret 4. Text that TimeSpan.Parse rejects, such as "92:34" from typing "9"
        /// at index 0, resets the box to "00:00".
        /// </summary>
        private static void TextBox_PreviewTextInput_Time(object sender, TextCompositionEventArgs e)
        {
            TextBox _this = sender as TextBox;
            bool validSymbol = IsSymbolValid(GetMask(_this), e.Text, GetValueType(_this));

            if (GetMask(_this) == @"hh\:mm" & validSymbol)
            {
                String oldText = _this.Text;
                String newText = String.Empty;
                Int32 oldPosition = _this.CaretIndex;
                Int32 position = _this.CaretIndex;

                // A caret at the end has no digit to overwrite, so the character is dropped.
                if (position >= _this.Text.Length)
                {
                    e.Handled = true;
                    return;
                }

                if (_this.Text.Substring(position, 1) == DateTimeFormatInfo.CurrentInfo.TimeSeparator)
                {
                    position++;
                    oldPosition++;
                }
                String key = e.Text;
                // The character at position is replaced rather than inserted, so the text keeps
                // its length.
                newText = oldText.Substring(0, position) + key + oldText.Substring(position + 1);
                try
                {
                    // Parsing only validates the text; the parsed value is discarded.
                    TimeSpan.Parse(newText);
                }
                catch
                {
                    newText = "00:00";
                }
                _this.Text = newText;
                // On the last digit the caret stays put, so further typing keeps overwriting that
                // digit.
                if (oldPosition < _this.Text.Length - 1)
                {
                    oldPosition++;
                    if (_this.Text.Substring(oldPosition, 1) == DateTimeFormatInfo.CurrentInfo.TimeSeparator)
                        oldPosition++;
                }
                _this.CaretIndex = oldPosition;
                e.Handled = true;
                return;
            }
        }
        /// <summary>
        /// Regular-expression input accepts a keystroke only if the full resulting text matches the
        /// mask. Rejected keystrokes are swallowed because Handled is set true at the end.
        /// </summary>
        private static void TextBox_PreviewTextInput_RegularExpression(object sender, TextCompositionEventArgs e)
        {
            TextBox _this = sender as TextBox;
            String mask = GetMask(_this);
            String oldText = _this.Text;
            String newText = String.Empty;

            Int32 oldPosition = _this.CaretIndex;
            Int32 position = _this.CaretIndex;
            String regex = @"\A" + mask + @"\z";

            if (_this.SelectionLength > 0)
            {
                position = _this.SelectionStart;
                // Example: mask "\d{0,4}" with "1234" and "23" selected, typing "9" gives "194".
                newText = oldText.Substring(0, position) + e.Text + oldText.Substring(position + _this.SelectionLength);
                if (Regex.IsMatch(newText, regex))
                {
                    _this.Text = newText;
                    oldPosition += e.Text.Length;
                }
            }
            else
            {
                position = _this.CaretIndex;
                // With Insert toggled, the character is first tried as an insertion and, if that
                // fails, as an overwrite of the character at the caret. Otherwise only the
                // overwrite, or an append at the end, is tried. Example: mask "\d{0,4}" with "12"
                // and caret 0, not toggled, typing "9" gives "92".
                if (System.Windows.Input.Keyboard.IsKeyToggled(Key.Insert))
                {
                    newText = oldText.Substring(0, position) + e.Text + oldText.Substring(position);

                    if (Regex.IsMatch(newText, regex))
                    {
                        _this.Text = newText;
                        oldPosition += e.Text.Length;
                    }
                    else
                    {
                        if (position < oldText.Length)
                        {
                            newText = oldText.Substring(0, position) + e.Text + oldText.Substring(position + 1);
                        }
                        else
                        {
                            newText = oldText.Substring(0, position) + e.Text;
                        }

                        if (Regex.IsMatch(newText, regex))
                        {
                            _this.Text = newText;
                            oldPosition += e.Text.Length;
                        }
                    }
                }
                else
                {
                    if (position < oldText.Length)
                    {
                        newText = oldText.Substring(0, position) + e.Text + oldText.Substring(position + 1);
                    }
                    else
                    {
                        newText = oldText.Substring(0, position) + e.Text;
                    }

                    if (Regex.IsMatch(newText, regex))
                    {
                        _this.Text = newText;
                        oldPosition += e.Text.Length;
                    }
                }
            }
            // oldPosition moved by the typed length only when the new text was accepted, so a
            // rejected key leaves the caret where it was.
            if (_this.CaretIndex != oldPosition)
            {
                _this.CaretIndex = oldPosition;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Turns pasted text into a clamped value string for Integer or Double boxes, parsing with
        /// the current culture. Empty input, failed parsing and any other ValueType all yield an
        /// empty string, which the paste handler treats as no change. Example: Double with minimum
        /// 0 and " -2.5 " gives "0".
        /// </summary>
        private static String ValidateValue(String mask, ValueTypes vt, String value, Double min, Double max)
        {
            #region Conversions
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            // Whitespace around the clipboard text is dropped before parsing.
            value = value.Trim();
            switch (vt)
            {
                case ValueTypes.Integer:
                    try
                    {
                        // Int32.Parse limits integer boxes to whole numbers within Int32 before
                        // clamping, so "2.5" or "3000000000" throw and yield an empty string.
                        Double val = ValidateLimits(min, max, Int32.Parse(value), vt);
                        return val.ToString();
                    }
                    catch { return string.Empty; }
                case ValueTypes.Double:
                    try
                    {
                        Double val = ValidateLimits(min, max, Double.Parse(value), vt);
                        return val.ToString();
                    }
                    catch { return string.Empty; }
                default: return string.Empty;
            }
            #endregion
        }
        /// <summary>
        /// Clamps a value into [min, max], replacing each NaN limit by the type bound. The minimum
        /// is checked first, so a value below min returns min without looking at max. Example:
        /// Integer with no limits and value 3e9 returns 2147483647.
        /// </summary>
        private static Double ValidateLimits(Double min, Double max, Double value, ValueTypes vt)
        {
            #region Minimum
            if (!min.Equals(Double.NaN))
            {
                if (value < min)
                    return min;
            }
            else
            {
                // Without an explicit minimum the type's own bound applies; NoNumeric has none, so
                // the value passes through unchanged.
                switch (vt)
                {
                    case ValueTypes.Integer:
                        if (value < Convert.ToDouble(Int32.MinValue))
                            return Convert.ToDouble(Int32.MinValue);
                        break;
                    case ValueTypes.Double:
                        if (value < -1.7976931348623156E+306)
                            return -1.7976931348623156E+306;
                        break;
                }
            }
            #endregion
            #region Maximum
            if (!max.Equals(Double.NaN))
            {
                if (value > max)
                    return max;
            }
            else
            {
                switch (vt)
                {
                    case ValueTypes.Integer:
                        if (value > Convert.ToDouble(Int32.MaxValue))
                            return Convert.ToDouble(Int32.MaxValue);
                        break;
                    case ValueTypes.Double:
                        if (value > 1.7976931348623156E+306)
                            return 1.7976931348623156E+306;
                        break;
                }
            }
            #endregion
            return value;
        }
        /// <summary>
        /// Decides whether typed text may enter a numeric box. NoNumeric takes anything, Integer
        /// takes the negative sign or digits only, and Double also takes the decimal separator.
        /// Char.IsDigit also accepts other Unicode decimal digits, and an empty string passes
        /// because the loop finds nothing to reject. Other ValueType values are rejected.
        /// </summary>
        private static Boolean IsSymbolValid(String mask, String str, ValueTypes typ)
        {
            switch (typ)
            {
                case ValueTypes.NoNumeric:
                    return true;
                case ValueTypes.Integer:
                    if (str == NumberFormatInfo.CurrentInfo.NegativeSign)
                        return true;
                    break;
                case ValueTypes.Double:
                    if (str == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator ||
                        str == NumberFormatInfo.CurrentInfo.NegativeSign)
                        return true;
                    break;
            }
            if (typ.Equals(ValueTypes.Integer) || typ.Equals(ValueTypes.Double))
            {
                foreach (Char c in str)
                {
                    if (!Char.IsDigit(c))
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exact, case-sensitive comparison; this is the only mask that selects time mode, and null
        /// gives false.
        /// </summary>
        private static Boolean MaskIsHour(String mask)
        {
            return mask == @"hh\:mm";
        }
        /// <summary>
        /// Recognises a standard numeric format letter with up to two precision digits, such as
        /// "N2", "C" or "X8", or a custom pattern such as "0.00" with an optional quoted literal at
        /// the end. A null mask makes Regex.IsMatch throw ArgumentNullException, a subclass of
        /// ArgumentException, so the result is false.
        /// </summary>
        private static Boolean MaskIsNumber(String mask)
        {
            try
            {
                if (Regex.IsMatch(mask, @"\A[CcDdEeFfGgNnPpRrXx]\d{0,2}\z"))
                    return true;
                if (Regex.IsMatch(mask, @"\A[0#.,%‰Ee+-;:]+('.*')?\z"))
                    return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// Any pattern that compiles counts, so most strings qualify, "N2" and hh\:mm included;
        /// this is why the dispatchers test this case last. A null mask throws
        /// ArgumentNullException, caught as ArgumentException, giving false.
        /// </summary>
        private static Boolean MaskIsRegularExpression(String mask)
        {
            try
            {
                new Regex(mask);
            }
            catch (ArgumentException)
            {
                return false;
            }
            return true;
        }
    }
}
