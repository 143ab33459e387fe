/*
 * Declares a lookless control that exposes nine bindable properties: captions, a label, a tooltip
 * text, a checked flag, a status value and three commands. Nothing here draws or runs anything.
 * The theme's template supplies the visuals and decides which commands are invoked and when. The
 * static constructor registers every property before any instance exists, then points the default
 * style key at this type.
 */
using JaldeMex.BrandIdentity.Controls.StatusControl;
using App.Strings;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace RENTEREN.LicenseManager.Desktop.Themes
{
    internal sealed class StatusButton : Control
    {
        /// <summary>
        /// These are assigned in the static constructor rather than inline. Every field must be set
        /// there before the first instance reads it.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty;

        public static readonly DependencyProperty CommandProperty;

        public static readonly DependencyProperty SubCaptionProperty;

        public static readonly DependencyProperty SubCommandProperty;

        public static readonly DependencyProperty ToolTipProperty;

        public static readonly DependencyProperty IsCheckedProperty;

        public static readonly DependencyProperty StatusProperty;

        public static readonly DependencyProperty AltCommandProperty;

        public static readonly DependencyProperty LabelProperty;

        static StatusButton()
        {
            // All four string properties share the same default from StringEntry9.
            CaptionProperty = DependencyProperty.Register(StringTable.StringEntry42(), typeof(string), typeof(StatusButton), new PropertyMetadata(StringTable.StringEntry9()));
            // The cast selects the PropertyMetadata overload that takes a change callback, not the
            // one that takes a default value. No callback is attached, and the command defaults to
            // null.
            CommandProperty = DependencyProperty.Register(StringTable.StringEntry43(), typeof(ICommand), typeof(StatusButton), new PropertyMetadata((PropertyChangedCallback)null));
            SubCaptionProperty = DependencyProperty.Register(StringTable.StringEntry44(), typeof(string), typeof(StatusButton), new PropertyMetadata(StringTable.StringEntry9()));
            SubCommandProperty = DependencyProperty.Register(StringTable.StringEntry45(), typeof(ICommand), typeof(StatusButton), new PropertyMetadata((PropertyChangedCallback)null));
            ToolTipProperty = DependencyProperty.Register(StringTable.StringEntry46(), typeof(string), typeof(StatusButton), new PropertyMetadata(StringTable.StringEntry9()));
            IsCheckedProperty = DependencyProperty.Register(StringTable.StringEntry47(), typeof(bool), typeof(StatusButton), new PropertyMetadata(false));
            // Defaults to the enum's zero value.
            StatusProperty = DependencyProperty.Register(StringTable.StringEntry48(), typeof(ControlStatus), typeof(StatusButton), new PropertyMetadata(default(ControlStatus)));
            AltCommandProperty = DependencyProperty.Register(StringTable.StringEntry49(), typeof(ICommand), typeof(StatusButton), new PropertyMetadata((PropertyChangedCallback)null));
            LabelProperty = DependencyProperty.Register(StringTable.StringEntry50(), typeof(string), typeof(StatusButton), new PropertyMetadata(StringTable.StringEntry9()));
            // Without this, WPF would look up the base Control style and the control would get no
            // template of its own.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(StatusButton), new FrameworkPropertyMetadata(typeof(StatusButton)));
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public string SubCaption
        {
            get { return (string)GetValue(SubCaptionProperty); }
            set { SetValue(SubCaptionProperty, value); }
        }

        public ICommand SubCommand
        {
            get { return (ICommand)GetValue(SubCommandProperty); }
            set { SetValue(SubCommandProperty, value); }
        }

        /// <summary>
        /// Hides FrameworkElement.ToolTip with a string property that is a separate dependency
        /// property. Setting it affects only template bindings, not the built-in tooltip service.
        /// </summary>
        public new string ToolTip
        {
            get { return (string)GetValue(ToolTipProperty); }
            set { SetValue(ToolTipProperty, value); }
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public ControlStatus Status
        {
            get { return (ControlStatus)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        /// <summary>
        /// Like Command and SubCommand, this class never executes it. Only template bindings can.
        /// </summary>
        public ICommand AltCommand
        {
            get { return (ICommand)GetValue(AltCommandProperty); }
            set { SetValue(AltCommandProperty, value); }
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }
    }
}
