using System.Windows;
using System.Windows.Controls;
using App.Strings;

namespace RENTEREN.LicenseManager.Desktop.Themes
{
    /// <summary>
    /// Templated control that holds only watermark text, a flag to show it, and a string tooltip.
    /// The editing and the watermark display come from its template.
    /// </summary>
    internal sealed class WatermarkTextbox : Control
    {
        ///<summary>
        /// Identifies the <see cref="ShowWatermark"/> dependency property
        ///</summary>
        public static readonly DependencyProperty ShowWatermarkProperty =
            DependencyProperty.Register(StringTable.StringEntry51(), typeof(bool), typeof(WatermarkTextbox), new PropertyMetadata(false));

        ///<summary>
        /// Identifies the <see cref="Watermark"/> dependency property
        ///</summary>
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register(StringTable.StringEntry52(), typeof(string), typeof(WatermarkTextbox), new PropertyMetadata(StringTable.StringEntry9()));

        ///<summary>
        /// Identifies the <see cref="ToolTip"/> dependency property
        ///</summary>
        public static readonly DependencyProperty ToolTipProperty =
            DependencyProperty.Register(StringTable.StringEntry53(), typeof(string), typeof(WatermarkTextbox), new PropertyMetadata(StringTable.StringEntry9()));

        static WatermarkTextbox()
        {
            // Without this override the control would use the plain Control style and show
            // nothing.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WatermarkTextbox), new FrameworkPropertyMetadata(typeof(WatermarkTextbox)));
        }

        ///<summary>
        /// Gets or sets the bindable ShowWatermark value exposed by the control
        ///</summary>
        public bool ShowWatermark
        {
            get { return (bool)GetValue(ShowWatermarkProperty); }
            set { SetValue(ShowWatermarkProperty, value); }
        }

        ///<summary>
        /// Gets or sets the bindable Watermark exposed by the control
        ///</summary>
        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        ///<summary>
        /// Gets or sets the bindable ToolTip exposed by the control
        ///</summary>
        public new string ToolTip
        {
            get { return (string)GetValue(ToolTipProperty); }
            set { SetValue(ToolTipProperty, value); }
        }

    }
}
