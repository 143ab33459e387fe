using RENTEREN.LicenseManager.Licensing.Validation;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using App.Strings;

namespace RENTEREN.LicenseManager.Desktop.Themes
{
    ///<summary>
    /// A custom control which provides a textbox control which accepts an IP address format only.
    ///</summary>
    [TemplatePart(Name = "PART_Part1_Text", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_Part2_Text", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_Part3_Text", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_Part4_Text", Type = typeof(TextBox))]
    internal sealed class IPAddressBox : Control
    {
        ///<summary>
        /// Identifies the <see cref="Part1"/> dependency property
        ///</summary>
        public static readonly DependencyProperty Part1Property =
            DependencyProperty.Register(StringTable.StringEntry26(), typeof(string), typeof(IPAddressBox), new PropertyMetadata(StringTable.StringEntry27()));

        ///<summary>
        /// Identifies the <see cref="Part2"/> dependency property
        ///</summary>
		public static readonly DependencyProperty Part2Property =
            DependencyProperty.Register(StringTable.StringEntry28(), typeof(string), typeof(IPAddressBox), new PropertyMetadata(StringTable.StringEntry29()));

        ///<summary>
        /// Identifies the <see cref="Part3"/> dependency property
        ///</summary>
        public static readonly DependencyProperty Part3Property =
            DependencyProperty.Register(StringTable.StringEntry30(), typeof(string), typeof(IPAddressBox), new PropertyMetadata(StringTable.StringEntry31()));

        ///<summary>
        /// Identifies the <see cref="Part4"/> dependency property
        ///</summary>
        public static readonly DependencyProperty Part4Property =
            DependencyProperty.Register(StringTable.StringEntry32(), typeof(string), typeof(IPAddressBox), new PropertyMetadata(StringTable.StringEntry33()));

        ///<summary>
        /// Regular expression for checking if string pattern matches for IP
        ///</summary>
        private static readonly Regex re_address_compliant = new Regex(StringTable.StringEntry34(), RegexOptions.Compiled);

        ///<summary>
        /// Regular expression for accepting numeric digits
        ///</summary>
        private static readonly Regex re_numeric_only = new Regex(StringTable.StringEntry35(), RegexOptions.Compiled);

        /// <summary>
        /// Control template part - Part1_Text
        /// </summary>
        TextBox m_part1_text;

        /// <summary>
        /// Control template part - Part2_Text
        /// </summary>
        TextBox m_part2_text;

        /// <summary>
        /// Control template part - Part3_Text
        /// </summary>
        TextBox m_part3_text;

        /// <summary>
        /// Control template part - Part4_Text
        /// </summary>
        TextBox m_part4_text;

        /// <summary>
        /// Runs once per type, before any instance exists, so every IPAddressBox looks up its own
        /// default style rather than inheriting the plain Control style.
        /// </summary>
        static IPAddressBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(IPAddressBox), new FrameworkPropertyMetadata(typeof(IPAddressBox)));
        }

        ///<summary>
        /// Gets or sets the bindable IP part1 exposed by the control
        ///</summary>
        public string Part1
        {
            get { return (string)GetValue(Part1Property); }
            set { SetValue(Part1Property, value); }
        }

        ///<summary>
        /// Gets or sets the bindable IP part2 exposed by the control
        ///</summary>
        public string Part2
        {
            get { return (string)GetValue(Part2Property); }
            set { SetValue(Part2Property, value); }
        }

        ///<summary>
        /// Gets or sets the bindable IP part3 exposed by the control
        ///</summary>
        public string Part3
        {
            get { return (string)GetValue(Part3Property); }
            set { SetValue(Part3Property, value); }
        }

        ///<summary>
        /// Gets or sets the bindable IP part4 exposed by the control
        ///</summary>
        public string Part4
        {
            get { return (string)GetValue(Part4Property); }
            set { SetValue(Part4Property, value); }
        }

        /// <summary>
        /// Apply control template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Get the part_text controls in the template.
            m_part1_text = Template.FindName(StringTable.StringEntry16(), this) as TextBox;
            // Each of the four parts must be present and a TextBox in the applied template; a
            // template that leaves one out or uses another element type fails here instead of
            // later in a key handler.
            Validator.ThrowIfNull(m_part1_text, StringTable.StringEntry36());
            m_part2_text = Template.FindName(StringTable.StringEntry18(), this) as TextBox;
            Validator.ThrowIfNull(m_part2_text, StringTable.StringEntry37());
            m_part3_text = Template.FindName(StringTable.StringEntry20(), this) as TextBox;
            Validator.ThrowIfNull(m_part3_text, StringTable.StringEntry38());
            m_part4_text = Template.FindName(StringTable.StringEntry22(), this) as TextBox;
            Validator.ThrowIfNull(m_part4_text, StringTable.StringEntry39());

            // Removing the context menus leaves Ctrl+V as the only paste path in the parts, so
            // pasted text always goes through the whole-address check below.
            DisableContextMenu();
            // Handlers are added each time a template is applied; applying a template again to the
            // same TextBox instances would attach them twice.
            AttachEventsToTextBoxes();
        }

        private void DisableContextMenu()
        {
            m_part1_text.ContextMenu = null;
            m_part2_text.ContextMenu = null;
            m_part3_text.ContextMenu = null;
            m_part4_text.ContextMenu = null;
        }

        /// <summary>
        /// Event handler for Ctrl+V keydown event.
        /// </summary>
        private void OnControlV_Pressed(object sender, KeyEventArgs e)
        {
            // Paste fills all four bound parts at once, whichever part has focus, so the default
            // TextBox paste is suppressed by marking the key handled.
            PasteIPAddressFromClipboard();
            var textBox = sender as UIElement;
            if(textBox != null)
            {
                textBox.Focus();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Event handler for back space key press on an empty textbox.
        /// </summary>
        private void OnBackKeyPressed_OnEmptyTextBox(object sender, KeyEventArgs e)
        {
            // Backspace only steps back when the current part is already empty, and the previous
            // part's text is selected so the next key overwrites it. The first part has no
            // previous part, so its Backspace is left to the TextBox.
            if (sender == m_part2_text && string.IsNullOrEmpty(m_part2_text.Text))
            {
                m_part1_text.Focus();
                m_part1_text.SelectAll();
                e.Handled = true;
            }
            else if (sender == m_part3_text && string.IsNullOrEmpty(m_part3_text.Text))
            {
                m_part2_text.Focus();
                m_part2_text.SelectAll();
                e.Handled = true;
            }
            else if (sender == m_part4_text && string.IsNullOrEmpty(m_part4_text.Text))
            {
                m_part3_text.Focus();
                m_part3_text.SelectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Event handler to move between textboxes based on user keypress
        /// </summary>
        private void OnTextBox_KeyPressed(object sender, KeyEventArgs e)
        {
            // Ctrl+V is checked before the other keys so that a paste is never read as an ordinary
            // V keystroke.
            if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                this.OnControlV_Pressed(sender, e);
            }
            else if (e.Key == Key.Back)
            {
                this.OnBackKeyPressed_OnEmptyTextBox(sender, e);
            }
            else if (e.Key == Key.OemPeriod)
            {
                if (sender == m_part1_text)
                {
                    m_part2_text.SelectAll();
                    m_part2_text.Focus();
                }
                else if (sender == m_part2_text)
                {
                    m_part3_text.SelectAll();
                    m_part3_text.Focus();
                }
                else if (sender == m_part3_text)
                {
                    m_part4_text.SelectAll();
                    m_part4_text.Focus();
                }
                else if (sender == m_part4_text)
                {
                    // Selecting the text before giving focus means typing replaces the whole part
                    // instead of appending to it.
                    m_part1_text.SelectAll();
                    m_part1_text.Focus();
                }
            }
        }

        /// <summary>
        /// Event handler for validating the text as per regex patterns
        /// </summary>
        private void OnTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each text composition must match the digit pattern or it is dropped before it
            // reaches the TextBox; this rejects typed characters only and does not check range or
            // length.
            if (!re_numeric_only.IsMatch(e.Text))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Event handler for moving onto next textbox
        /// </summary>
        private void OnTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Moving on depends on MaxLength set in the template. With a MaxLength of 3, typing
            // "192" into the first part moves focus to the second; there is no jump out of the
            // fourth part.
            if (sender == m_part1_text && m_part1_text.Text.Length == m_part1_text.MaxLength)
            {
                m_part2_text.SelectAll();
                m_part2_text.Focus();
            }
            else if (sender == m_part2_text && m_part2_text.Text.Length == m_part2_text.MaxLength)
            {
                m_part3_text.SelectAll();
                m_part3_text.Focus();
            }
            else if (sender == m_part3_text && m_part3_text.Text.Length == m_part3_text.MaxLength)
            {
                m_part4_text.SelectAll();
                m_part4_text.Focus();
            }
        }

        private void PasteIPAddressFromClipboard()
        {
            if (Clipboard.ContainsText())
            {
                var copiedData = Clipboard.GetText(TextDataFormat.Text);
                if (copiedData.Length <= 15)
                {
                    if (re_address_compliant.IsMatch(copiedData))
                    {
                        // Indexing parts[0] to parts[3] relies on the compliance pattern only
                        // accepting text with at least three dots. Text that fails either check is
                        // silently ignored and the parts keep their values.
                        var parts = copiedData.Split('.');
                        Part1 = parts[0];
                        Part2 = parts[1];
                        Part3 = parts[2];
                        Part4 = parts[3];
                    }
                }
            }
        }

        /// <summary>
        /// This method attaches all the events for each textbox.
        /// </summary>
        private void AttachEventsToTextBoxes()
        {
            // PreviewKeyDown is used because it runs before the TextBox's own handling of
            // Backspace and Ctrl+V.
            m_part1_text.PreviewKeyDown += OnTextBox_KeyPressed;
            m_part1_text.PreviewTextInput += OnTextBox_PreviewTextInput;
            m_part1_text.TextChanged += OnTextBox_TextChanged;

            m_part2_text.PreviewKeyDown += OnTextBox_KeyPressed;
            m_part2_text.PreviewTextInput += OnTextBox_PreviewTextInput;
            m_part2_text.TextChanged += OnTextBox_TextChanged;

            m_part3_text.PreviewKeyDown += OnTextBox_KeyPressed;
            m_part3_text.PreviewTextInput += OnTextBox_PreviewTextInput;
            m_part3_text.TextChanged += OnTextBox_TextChanged;

            m_part4_text.PreviewKeyDown += OnTextBox_KeyPressed;
            m_part4_text.PreviewTextInput += OnTextBox_PreviewTextInput;
            m_part4_text.TextChanged += OnTextBox_TextChanged;
        }
    }
}
