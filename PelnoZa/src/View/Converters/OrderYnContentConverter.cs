/*
 * Maps an order flag to one of two fixed display labels: "Y" shows the first label, and any other
 * value, including null, shows the second.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelnoZa.View.Converters {
    class OrderYnContentConverter : System.Windows.Data.IValueConverter {

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture) {
            
            return ("Y"== value as string?"수정":"접수");
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture) {
            // Only the first label maps back to "Y"; every other value becomes "N".
            return ("수정" == value as string ? "Y" : "N");
        }
    }
}
