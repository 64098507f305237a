// Stand-in for the DevExpress WPF controls (not served here): WaitIndicator and TextEdit, the two
// that PelnoZa's XAML uses, under DevExpress's core and editors XAML namespaces.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]

namespace DevExpress.Xpf.Core
{
    /// <summary>
    /// A veil over its area that shows Content while DeferedVisibility is true and blocks input
    /// to what lies beneath; hidden otherwise.
    /// </summary>
    public class WaitIndicator : Label
    {
        public static readonly DependencyProperty DeferedVisibilityProperty = DependencyProperty.Register(
            "DeferedVisibility", typeof(bool), typeof(WaitIndicator),
            new PropertyMetadata(false, (d, e) => ((UIElement)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public WaitIndicator()
        {
            Visibility = Visibility.Collapsed;
            Background = new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF));
            HorizontalContentAlignment = HorizontalAlignment.Center;
            VerticalContentAlignment = VerticalAlignment.Center;
        }

        public bool DeferedVisibility
        {
            get { return (bool)GetValue(DeferedVisibilityProperty); }
            set { SetValue(DeferedVisibilityProperty, value); }
        }
    }
}

namespace DevExpress.Xpf.Editors
{
    /// <summary>
    /// A TextBox. With MaskType "Numeric" it takes digits only and, on leaving it, shows the
    /// number in the Mask format (e.g. "n0" gives "12,000").
    /// </summary>
    public class TextEdit : TextBox
    {
        public string MaskType { get; set; }

        public string Mask { get; set; }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (MaskType == "Numeric" && !e.Text.All(char.IsDigit))
            {
                e.Handled = true;
            }
            base.OnPreviewTextInput(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            long value;
            if (MaskType == "Numeric" && long.TryParse(Text.Replace(",", ""), out value))
            {
                Text = value.ToString(Mask);
            }
        }
    }
}
