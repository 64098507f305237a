// Stand-in for the Xceed Extended WPF Toolkit (not served here): only the controls and members
// that PelnoZa's XAML and code use, under the toolkit's XAML namespace.
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A TextBox that shows its Watermark in grey while it holds no text.
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            "Watermark", typeof(object), typeof(WatermarkTextBox),
            new PropertyMetadata(null, (d, e) => ((WatermarkTextBox)d).ShowWatermark()));

        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            ShowWatermark();
        }

        private void ShowWatermark()
        {
            if (string.IsNullOrEmpty(Text) && Watermark != null)
            {
                var label = new TextBlock { Text = Watermark.ToString(), Foreground = Brushes.Gray, Margin = new Thickness(3, 1, 3, 1) };
                Background = new VisualBrush(label) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left };
            }
            else
            {
                ClearValue(BackgroundProperty);
            }
        }
    }

    /// <summary>
    /// A plain TextBox: PelnoZa sets no Mask on it.
    /// </summary>
    public class MaskedTextBox : TextBox
    {
    }

    /// <summary>
    /// A drop-down of the named colours; choosing one sets SelectedColor and raises
    /// SelectedColorChanged.
    /// </summary>
    public class ColorPicker : ComboBox
    {
        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(ColorPicker));

        public ColorPicker()
        {
            ItemsSource = typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static).Select(p => p.Name).ToList();
        }

        public event RoutedPropertyChangedEventHandler<Color?> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        public Color? SelectedColor { get; private set; }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            Color? old = SelectedColor;
            SelectedColor = SelectedItem == null ? (Color?)null : (Color)ColorConverter.ConvertFromString((string)SelectedItem);
            RaiseEvent(new RoutedPropertyChangedEventArgs<Color?>(old, SelectedColor, SelectedColorChangedEvent));
        }
    }
}
