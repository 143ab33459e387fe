/*
 * Lets a PasswordBox's password take part in data binding, since PasswordBox.Password is not a
 * dependency property. Binding or setting the attached Password on a box turns IsPasswordBound on,
 * and that property's change callback subscribes to the box's PasswordChanged event. From then on,
 * typing copies the box's text into the attached Password and back to the bound source. Values
 * coming from the source are written into the box with that handler detached, so the write does
 * not echo back.
 */
using System.Windows;
using System.Windows.Controls;
using App.Strings;

namespace RENTEREN.LicenseManager.Desktop.Themes
{
    internal sealed class PasswordBoxEx : DependencyObject
    {
        /// <summary>
        /// Switches listening on and off. The callback fires only when the value actually changes,
        /// so setting true twice subscribes once.
        /// </summary>
        public static readonly DependencyProperty IsPasswordBoundProperty = DependencyProperty.RegisterAttached(StringTable.StringEntry40(), typeof(bool), typeof(PasswordBoxEx), new FrameworkPropertyMetadata(false, OnPasswordPropertyChanged));
        /// <summary>
        /// Two-way by default, so edits in the box flow back to the bound source without setting
        /// Mode. The default is null, so a bound empty string is a change that turns on listening.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached(StringTable.StringEntry41(), typeof(string), typeof(PasswordBoxEx), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, InnerPasswordChanged));

        public static bool GetIsPasswordBound(DependencyObject dp)
        {
            return (bool)dp.GetValue(IsPasswordBoundProperty);
        }

        public static string GetPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(PasswordProperty);
        }

        public static void SetIsPasswordBound(DependencyObject dp, bool value)
        {
            dp.SetValue(IsPasswordBoundProperty, value);
        }

        public static void SetPassword(DependencyObject dp, string value)
        {
            dp.SetValue(PasswordProperty, value);
        }

        private static void OnPasswordPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;
            if (passwordBox != null)
            {
                bool wasBound;
                // Old and new values arrive boxed, so they go through ToString and TryParse. The
                // handler is removed only when it had been added.
                if (bool.TryParse(e.OldValue.ToString(), out wasBound) && wasBound)
                {
                    passwordBox.PasswordChanged -= OnPasswordChanged;
                }

                bool needToBind;
                if (bool.TryParse(e.NewValue.ToString(), out needToBind) && needToBind)
                {
                    passwordBox.PasswordChanged += OnPasswordChanged;
                }
            }
        }

        /// <summary>
        /// Runs on each keystroke. SetPassword re-enters InnerPasswordChanged, which finds the box
        /// already equal and leaves it alone.
        /// </summary>
        private static void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;
            if (passwordBox != null)
            {
                SetPassword(passwordBox, passwordBox.Password);
            }
        }

        private static void InnerPasswordChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;
            if (passwordBox != null)
            {
                // The first value that reaches the attached Password turns listening on, so markup
                // only needs to bind Password.
                if (!GetIsPasswordBound(passwordBox))
                {
                    SetIsPasswordBound(passwordBox, true);
                }

                // A null source value stays null rather than throwing.
                var newPassword = e.NewValue?.ToString();
                if (passwordBox.Password != newPassword)
                {
                    // Detaching before the write and reattaching after stops OnPasswordChanged
                    // from pushing the same value straight back through SetPassword.
                    passwordBox.PasswordChanged -= OnPasswordChanged;
                    passwordBox.Password = newPassword;
                    passwordBox.PasswordChanged += OnPasswordChanged;
                }
            }
        }
    }
}
