/*
 * Provides a templated control for entering an activation ID in five fields: three password boxes
 * followed by two text boxes. Once the template is applied, the parts are looked up by name, their
 * context menus are removed and handlers are attached. Typed input is limited to hexadecimal
 * characters. Focus moves forward when a field reaches its MaxLength and back on Backspace in an
 * empty field. Ctrl+V is replaced by a paste that splits a dash-separated hexadecimal clipboard
 * string across the five fields.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using RENTEREN.LicenseManager.Licensing.Validation;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RENTEREN.LicenseManager.Desktop.Themes
{
    [TemplatePart(Name = "PART_Part1_Text", Type = typeof(PasswordBox))]
    [TemplatePart(Name = "PART_Part2_Text", Type = typeof(PasswordBox))]
    [TemplatePart(Name = "PART_Part3_Text", Type = typeof(PasswordBox))]
    [TemplatePart(Name = "PART_Part4_Text", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_Part5_Text", Type = typeof(TextBox))]
    internal sealed class ActivationIDBox : Control
    {
        public static readonly DependencyProperty Part1TextProperty = DependencyProperty.Register(nameof(Part1Text), typeof(string), typeof(ActivationIDBox), new PropertyMetadata(@""));
        public static readonly DependencyProperty Part2TextProperty = DependencyProperty.Register(nameof(Part2Text), typeof(string), typeof(ActivationIDBox), new PropertyMetadata(@""));
        public static readonly DependencyProperty Part3TextProperty = DependencyProperty.Register(nameof(Part3Text), typeof(string), typeof(ActivationIDBox), new PropertyMetadata(@""));
        public static readonly DependencyProperty Part4TextProperty = DependencyProperty.Register(nameof(Part4Text), typeof(string), typeof(ActivationIDBox), new PropertyMetadata(@""));
        public static readonly DependencyProperty Part5TextProperty = DependencyProperty.Register(nameof(Part5Text), typeof(string), typeof(ActivationIDBox), new PropertyMetadata(@""));

        /// <summary>
        /// Matches either a single hex digit, or a hex digit, then 3 to 21 hex digits or dashes,
        /// then a hex digit, so total length is 1 or 5 to 23. For example "AB-CD-EF-01-23" (14
        /// characters) passes, while a leading or trailing dash fails.
        /// </summary>
        private static readonly Regex onlyHexadecimalMatch = new("^[0-9A-Fa-f]([0-9A-Fa-f-]{3,21}[0-9A-Fa-f])?$", RegexOptions.Compiled);
        /// <summary>
        /// Requires one or more hex digits and nothing else, so an input chunk holding any other
        /// character is rejected whole.
        /// </summary>
        private static readonly Regex onlyHexadecimalText = new("^[0-9a-fA-F]+$", RegexOptions.Compiled);

        private PasswordBox part1Text;
        private PasswordBox part2Text;
        private PasswordBox part3Text;
        private TextBox part4Text;
        private TextBox part5Text;


        static ActivationIDBox()
        {
            // Points the default style key at this type, so the theme style for ActivationIDBox
            // supplies the template with the five named parts.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ActivationIDBox), new FrameworkPropertyMetadata(typeof(ActivationIDBox)));
        }

        public string Part1Text
        {
            get => (string)GetValue(Part1TextProperty);
            set => SetValue(Part1TextProperty, value);
        }

        public string Part2Text
        {
            get => (string)GetValue(Part2TextProperty);
            set => SetValue(Part2TextProperty, value);
        }

        public string Part3Text
        {
            get => (string)GetValue(Part3TextProperty);
            set => SetValue(Part3TextProperty, value);
        }

        public string Part4Text
        {
            get => (string)GetValue(Part4TextProperty);
            set => SetValue(Part4TextProperty, value);
        }

        public string Part5Text
        {
            get => (string)GetValue(Part5TextProperty);
            set => SetValue(Part5TextProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A FindName lookup cast with "as" yields null when the part is missing or of another
            // type, and the result goes to Validator.ThrowIfNull before the field is used.
            part1Text = Template.FindName("PART_Part1_Text", this) as PasswordBox;
            Validator.ThrowIfNull(part1Text);
            part2Text = Template.FindName("PART_Part2_Text", this) as PasswordBox;
            Validator.ThrowIfNull(part2Text);
            part3Text = Template.FindName("PART_Part3_Text", this) as PasswordBox;
            Validator.ThrowIfNull(part3Text);
            part4Text = Template.FindName("PART_Part4_Text", this) as TextBox;
            Validator.ThrowIfNull(part4Text);
            part5Text = Template.FindName("PART_Part5_Text", this) as TextBox;
            Validator.ThrowIfNull(part5Text);

            // All five fields must be assigned first, because both calls dereference every part.
            RemoveContextMenu();

            RegisterEvents();
        }

        [NotNull, ItemNotNull]
        private static IEnumerable<string> ContentToParts([NotNull] string content)
        {
            var result = new List<string>();

            if (onlyHexadecimalMatch.IsMatch(content))
            {
                result.AddRange(content.Split('-'));
            }

            return result;
        }

        private void RemoveContextMenu()
        {
            // Without context menus, Ctrl+V, intercepted in PreviewKeyDown, is the paste route
            // handled by this control.
            part1Text.ContextMenu = null;
            part2Text.ContextMenu = null;
            part3Text.ContextMenu = null;
            part4Text.ContextMenu = null;
            part5Text.ContextMenu = null;
        }

        [SuppressMessage("ReSharper", "SimplifyConditionalTernaryExpression")]
        private void part_PasswordChanged([NotNull] object sender, RoutedEventArgs e)
        {
            // When a password field holds MaxLength characters, focus moves to the next field.
            // Field 3 hands off to field 4, a text box, whose own advance is handled in
            // part_TextChanged.
            if (sender == part1Text && part1Text.Password.Length == part1Text.MaxLength)
            {
                part2Text.Focus();
            }
            else if (sender == part2Text && part2Text.Password.Length == part2Text.MaxLength)
            {
                part3Text.Focus();
            }
            else if (sender == part3Text && part3Text.Password.Length == part3Text.MaxLength)
            {
                part4Text.Focus();
            }
            else
            {
            }
        }

        [SuppressMessage("ReSharper", "SimplifyConditionalTernaryExpression")]
        private void OnlyHexadecimalText_PreviewKeyDown([NotNull] object sender, KeyEventArgs e)
        {
            // The modifier test is bitwise, so Ctrl+V also matches while Shift or Alt is held.
            if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                OnPasteKeyPressed(sender, e);
            }
            else if (e.Key == Key.Back)
            {
                OnBackKeyPressed(sender, e);
            }
            else
            {
            }
        }

        [SuppressMessage("ReSharper", "SimplifyConditionalTernaryExpression")]
        private void OnPasteKeyPressed([NotNull] object sender, KeyEventArgs e)
        {
            // Filling the fields fires the changed handlers, which move focus from field to field,
            // so focus is returned to the field that received the key.
            PasteClipboard();

            if (sender is UIElement element)
            {
                element.Focus();
            }

            // Marking the key handled stops the default paste of the raw clipboard text into the
            // field, whether or not the split succeeded.
            e.Handled = true;
        }

        [SuppressMessage("ReSharper", "SimplifyConditionalTernaryExpression")]
        private void OnBackKeyPressed([NotNull] object sender, KeyEventArgs e)
        {
            // Backspace in an empty field moves to the previous field with its content selected,
            // so a further Backspace clears it. Marking the key handled keeps it from acting on
            // the field it was pressed in. Field 1 has no predecessor and falls to the empty else.
            if (sender == part2Text && string.IsNullOrEmpty(part2Text.Password))
            {
                part1Text.Focus();
                part1Text.SelectAll();
                e.Handled = true;
            }
            else if (sender == part3Text && string.IsNullOrEmpty(part3Text.Password))
            {
                part2Text.Focus();
                part2Text.SelectAll();
                e.Handled = true;
            }
            else if (sender == part4Text && string.IsNullOrEmpty(part4Text.Text))
            {
                part3Text.Focus();
                part3Text.SelectAll();
                e.Handled = true;
            }
            else if (sender == part5Text && string.IsNullOrEmpty(part5Text.Text))
            {
                part4Text.Focus();
                part4Text.SelectAll();
                e.Handled = true;
            }
            else
            {
            }
        }

        [SuppressMessage("ReSharper", "ParameterHidesMember")]
        private void OnlyHexadecimalText_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // For example "G" or "-" is blocked while "a" passes, so dashes can only arrive
            // through paste, where they are split out.
            if (!onlyHexadecimalText.IsMatch(e.Text))
            {
                e.Handled = true;
            }
        }

        private void part_TextChanged([NotNull] object sender, TextChangedEventArgs e)
        {
            // Mirrors the password-box advance for field 4. Field 5 is the last and has no
            // successor.
            if (sender == part4Text && part4Text.Text.Length == part4Text.MaxLength)
            {
                part5Text.Focus();
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private void PasteClipboard()
        {
            // Clipboard calls can throw when the clipboard is unavailable, and any exception ends
            // the paste silently.
            try
            {
                if (Clipboard.ContainsText(TextDataFormat.Text))
                {
                    var text = Clipboard.GetText(TextDataFormat.Text);

                    var parts = ContentToParts(text);

                    // Only an exact five-piece split fills the fields. For "AB-CD-EF-01-23",
                    // fields 1 to 3 get "AB", "CD" and "EF", and fields 4 and 5 get "01" and "23".
                    if (parts.Count() == 5)
                    {
                        part1Text.Password = parts.ElementAtOrDefault(0);
                        part2Text.Password = parts.ElementAtOrDefault(1);
                        part3Text.Password = parts.ElementAtOrDefault(2);
                        part4Text.Text = parts.ElementAtOrDefault(3);
                        part5Text.Text = parts.ElementAtOrDefault(4);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void RegisterEvents()
        {
            // Every field gets the same key and text filters. Password boxes report changes
            // through PasswordChanged and text boxes through TextChanged, so the forward-advance
            // logic is split across two handlers.
            part1Text.PreviewKeyDown += OnlyHexadecimalText_PreviewKeyDown;
            part1Text.PreviewTextInput += OnlyHexadecimalText_PreviewTextInput;
            part1Text.PasswordChanged += part_PasswordChanged;

            part2Text.PreviewKeyDown += OnlyHexadecimalText_PreviewKeyDown;
            part2Text.PreviewTextInput += OnlyHexadecimalText_PreviewTextInput;
            part2Text.PasswordChanged += part_PasswordChanged;

            part3Text.PreviewKeyDown += OnlyHexadecimalText_PreviewKeyDown;
            part3Text.PreviewTextInput += OnlyHexadecimalText_PreviewTextInput;
            part3Text.PasswordChanged += part_PasswordChanged;

            part4Text.PreviewKeyDown += OnlyHexadecimalText_PreviewKeyDown;
            part4Text.PreviewTextInput += OnlyHexadecimalText_PreviewTextInput;
            part4Text.TextChanged += part_TextChanged;

            part5Text.PreviewKeyDown += OnlyHexadecimalText_PreviewKeyDown;
            part5Text.PreviewTextInput += OnlyHexadecimalText_PreviewTextInput;
            part5Text.TextChanged += part_TextChanged;
        }
    }
}
