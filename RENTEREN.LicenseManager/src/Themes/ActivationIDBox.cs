/*
 * Templated WPF control that takes an activation ID in five fields: three PasswordBoxes followed
 * by two TextBoxes. The first three fields are mirrored into the Text1 to Text3 dependency
 * properties. Typing is limited to single ASCII letters and digits. Focus moves forward when a
 * field reaches its MaxLength and back when Backspace is pressed in an empty field. Ctrl+V is
 * intercepted and fills all five fields from one hyphenated ID. OnApplyTemplate must find every
 * part before the handlers are wired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RENTEREN.LicenseManager.Themes
{
    /// <summary>
    /// These names and types must match the template, since OnApplyTemplate casts each part to the
    /// listed type.
    /// </summary>
    [TemplatePart(Name = "PART_Part1_Text", Type = typeof(PasswordBox))]
    [TemplatePart(Name = "PART_Part2_Text", Type = typeof(PasswordBox))]
    [TemplatePart(Name = "PART_Part3_Text", Type = typeof(PasswordBox))]
    [TemplatePart(Name = "PART_Part4_Text", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_Part5_Text", Type = typeof(TextBox))]
    internal sealed class ActivationIDBox : Control
    {
        #region Fields

        /// <summary>
        /// All five text properties default to the empty string.
        /// </summary>
        public static readonly DependencyProperty Text1Property = DependencyProperty.Register(nameof(Text1), typeof(string), typeof(ActivationIDBox), new PropertyMetadata(""));
        public static readonly DependencyProperty Text2Property = DependencyProperty.Register(nameof(Text2), typeof(string), typeof(ActivationIDBox), new PropertyMetadata(""));
        public static readonly DependencyProperty Text3Property = DependencyProperty.Register(nameof(Text3), typeof(string), typeof(ActivationIDBox), new PropertyMetadata(""));
        public static readonly DependencyProperty Text4Property = DependencyProperty.Register(nameof(Text4), typeof(string), typeof(ActivationIDBox), new PropertyMetadata(""));
        public static readonly DependencyProperty Text5Property = DependencyProperty.Register(nameof(Text5), typeof(string), typeof(ActivationIDBox), new PropertyMetadata(""));

        /// <summary>
        /// Accepts a whole ID: three alphanumerics, then four hyphen-led groups of four, 23
        /// characters in all. For example, "AB1-CD23-EF45-GH67-JK89" matches, while lowercase-free
        /// rules are not applied.
        /// </summary>
        private static readonly Regex _acceptFormat = new Regex(@"^[a-zA-Z0-9]{3}(\-[a-zA-Z0-9]{4}){4}$", RegexOptions.Compiled);
        /// <summary>
        /// Input must be exactly one letter or digit; a composition of several characters is
        /// rejected as a whole.
        /// </summary>
        private static readonly Regex _acceptTexts = new Regex("^[a-zA-Z0-9]$", RegexOptions.Compiled);

        /// <summary>
        /// Assigned in OnApplyTemplate and null until the template is applied.
        /// </summary>
        private PasswordBox _text1;
        private PasswordBox _text2;
        private PasswordBox _text3;
        private TextBox _text4;
        private TextBox _text5;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Points the default style key at this type, so the theme style supplies the template with
        /// the five parts.
        /// </summary>
        static ActivationIDBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ActivationIDBox), new FrameworkPropertyMetadata(typeof(ActivationIDBox)));
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// This class writes Text1 to Text3 only from OnPasswordChanged; nothing here pushes a
        /// value set on these properties back into the boxes.
        /// </summary>
        public string Text1

        {
            get { return (string)GetValue(Text1Property); }
            set { SetValue(Text1Property, value); }
        }

        public string Text2
        {
            get { return (string)GetValue(Text2Property); }
            set { SetValue(Text2Property, value); }
        }

        public string Text3
        {
            get { return (string)GetValue(Text3Property); }
            set { SetValue(Text3Property, value); }
        }

        public string Text4
        {
            get { return (string)GetValue(Text4Property); }
            set { SetValue(Text4Property, value); }
        }

        public string Text5
        {
            get { return (string)GetValue(Text5Property); }
            set { SetValue(Text5Property, value); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Each part must exist with the declared type, or the ContextMenu assignment throws a
        /// NullReferenceException. Removing the context menus leaves Ctrl+V as the only paste path.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _text1 = Template.FindName("PART_Part1_Text", this) as PasswordBox;
            _text1.ContextMenu = null;
            _text2 = Template.FindName("PART_Part2_Text", this) as PasswordBox;
            _text2.ContextMenu = null;
            _text3 = Template.FindName("PART_Part3_Text", this) as PasswordBox;
            _text3.ContextMenu = null;
            _text4 = Template.FindName("PART_Part4_Text", this) as TextBox;
            _text4.ContextMenu = null;
            _text5 = Template.FindName("PART_Part5_Text", this) as TextBox;
            _text5.ContextMenu = null;

            SubscribeEvents();
        }

        /// <summary>
        /// Returns the five hyphen-separated groups when the text matches the full format,
        /// otherwise an empty list. For example, "AB1-CD23-EF45-GH67-JK89" gives five items, while
        /// "AB1-CD23" gives none.
        /// </summary>
        private static IEnumerable<string> Parse(string text)
        {
            var list = new List<string>();

            if (_acceptFormat.IsMatch(text))
            {
                list.AddRange(text.Split('-'));
            }

            return list;
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // Password is no dependency property, so each part's text is copied to its Text property here.
            if (sender == _text1) Text1 = _text1.Password;
            else if (sender == _text2) Text2 = _text2.Password;
            else if (sender == _text3) Text3 = _text3.Password;

            // Focus advances once a field holds MaxLength characters; the third field hands on to
            // the first TextBox.
            if (sender == _text1 && _text1.Password.Length == _text1.MaxLength)
            {
                _text2.Focus();
            }
            else if (sender == _text2 && _text2.Password.Length == _text2.MaxLength)
            {
                _text3.Focus();
            }
            else if (sender == _text3 && _text3.Password.Length == _text3.MaxLength)
            {
                _text4.Focus();
            }
        }

        /// <summary>
        /// Marking the key handled stops the default paste, so text that does not match is never
        /// inserted. Filling the fields can move focus through the auto-advance handlers, so focus
        /// is returned to the field where Ctrl+V was pressed.
        /// </summary>
        private void OnPaste(object sender, KeyEventArgs e)
        {
            Paste();
            if (sender is UIElement uie)
            {
                uie.Focus();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Backspace in an empty field moves to the previous field and selects its contents, so the
        /// next key replaces them. The key is marked handled so it deletes nothing, and the first
        /// field has no predecessor.
        /// </summary>
        private void OnPreviewBackKey(object sender, KeyEventArgs e)
        {
            if (sender == _text2 && string.IsNullOrEmpty(_text2.Password))
            {
                _text1.Focus();
                _text1.SelectAll();
                e.Handled = true;
                return;
            }

            if (sender == _text3 && string.IsNullOrEmpty(_text3.Password))
            {
                _text2.Focus();
                _text2.SelectAll();
                e.Handled = true;
                return;
            }

            if (sender == _text4 && string.IsNullOrEmpty(_text4.Text))
            {
                _text3.Focus();
                _text3.SelectAll();
                e.Handled = true;
                return;
            }

            if (sender == _text5 && string.IsNullOrEmpty(_text5.Text))
            {
                _text4.Focus();
                _text4.SelectAll();
                e.Handled = true;
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The bitmask test also accepts Ctrl+V with extra modifiers such as Shift.
            if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                OnPaste(sender, e);
            }
            else if (e.Key == Key.Back)
            {
                OnPreviewBackKey(sender, e);
            }
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!_acceptTexts.IsMatch(e.Text)) { e.Handled = true; }
        }

        /// <summary>
        /// Only the fourth field uses TextChanged to advance; the fifth is last and has nowhere to
        /// go.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender == _text4 && _text4.Text.Length == _text4.MaxLength)
            {
                _text5.Focus();
            }
        }

        /// <summary>
        /// Fields change only when Parse yields exactly five parts. Assigning the passwords raises
        /// PasswordChanged, which updates Text1 to Text3.
        /// </summary>
        private void Paste()
        {
            if (Clipboard.ContainsText())
            {
                var items = Parse(Clipboard.GetText(TextDataFormat.Text));
                if (items.Count() == 5)
                {
                    _text1.Password = items.ElementAtOrDefault(0);
                    _text2.Password = items.ElementAtOrDefault(1);
                    _text3.Password = items.ElementAtOrDefault(2);
                    _text4.Text = items.ElementAtOrDefault(3);
                    _text5.Text = items.ElementAtOrDefault(4);
                }
            }
        }

        /// <summary>
        /// The fifth field gets no TextChanged handler, since no field follows it.
        /// </summary>
        private void SubscribeEvents()
        {
            _text1.PreviewKeyDown += OnPreviewKeyDown;
            _text1.PreviewTextInput += OnPreviewTextInput;
            _text1.PasswordChanged += OnPasswordChanged;

            _text2.PreviewKeyDown += OnPreviewKeyDown;
            _text2.PreviewTextInput += OnPreviewTextInput;
            _text2.PasswordChanged += OnPasswordChanged;

            _text3.PreviewKeyDown += OnPreviewKeyDown;
            _text3.PreviewTextInput += OnPreviewTextInput;
            _text3.PasswordChanged += OnPasswordChanged;

            _text4.PreviewKeyDown += OnPreviewKeyDown;
            _text4.PreviewTextInput += OnPreviewTextInput;
            _text4.TextChanged += OnTextChanged;

            _text5.PreviewKeyDown += OnPreviewKeyDown;
            _text5.PreviewTextInput += OnPreviewTextInput;
        }

        #endregion Methods
    }
}
