using System.Windows;
using System.Windows.Controls;
using App.Strings;

namespace RENTEREN.LicenseManager.Desktop.Themes
{
    /// <summary>
    /// Has the same properties as WatermarkTextbox and registers them under the same names for this
    /// type. Unlike that class it is not sealed, so it can be derived from.
    /// </summary>
    internal class WatermarkTextBoxWithToolTip : Control
    {
        ///<summary>
        /// Identifies the <see cref="ShowWatermark"/> dependency property
        ///</summary>
        public static readonly DependencyProperty ShowWatermarkProperty =
            DependencyProperty.Register(StringTable.StringEntry51(), typeof(bool), typeof(WatermarkTextBoxWithToolTip), new PropertyMetadata(false));

        ///<summary>
        /// Identifies the <see cref="Watermark"/> dependency property
        ///</summary>
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register(StringTable.StringEntry52(), typeof(string), typeof(WatermarkTextBoxWithToolTip), new PropertyMetadata(StringTable.StringEntry9()));
        ///<summary>
        /// Identifies the <see cref="ToolTip"/> dependency property
        ///</summary>
        public static readonly DependencyProperty ToolTipProperty =
            DependencyProperty.Register(StringTable.StringEntry53(), typeof(string), typeof(WatermarkTextBoxWithToolTip), new PropertyMetadata(StringTable.StringEntry9()));

        static WatermarkTextBoxWithToolTip()
        {
            // Needed for this class to have its own default style; a derived class needs its own
            // override too, or it uses this class's style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WatermarkTextBoxWithToolTip), new FrameworkPropertyMetadata(typeof(WatermarkTextBoxWithToolTip)));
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
