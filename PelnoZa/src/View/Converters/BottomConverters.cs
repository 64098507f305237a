/*
 * Turns numbers and status codes into display text, signs and brushes for WPF bindings. Each class
 * is an independent IValueConverter with no shared state. Most of them are one-way and throw from
 * ConvertBack, while NumberToSign can also parse text back into an unsigned integer. Amounts get
 * thousand separators, payment codes become Korean labels, and order status codes become fixed RGB
 * brushes.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using PelnoZa.VO;

namespace PelnoZa.View.Converters
{
    /// <summary>
    /// 숫자형 데이터에 따라 증감을 나타내는 기호('+','')와 금액을 문자열로 표현한다.
    /// </summary>
    public class NumberToAddedMoneyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            // A plus is prefixed only to positive amounts. Zero and negative amounts get no
            // prefix, and negatives keep the minus that formatting adds.
            string returnUnit = "+";
            string returnValue = "0";
            if (value == null)
                return returnValue;
            else
            {
                // With "REVERT" the sign is flipped and the parameter is not appended, so 1500
                // gives "-1,500" and -1500 gives "+1,500". The value must be a boxed int or the
                // cast throws.
                if (parameter as string == "REVERT")
                {
                    value = -(int)value;
                    if ((int)value <= 0)
                        returnUnit = "";
                    return returnUnit+string.Format("{0:#,##0}", value);
                }
                else
                {
                    if ((int)value <= 0)
                        returnUnit = "";
                    // Otherwise the parameter is appended as a suffix: 12345 with parameter "P"
                    // gives "+12,345P", and a null parameter appends nothing.
                    return returnUnit + string.Format("{0:#,##0}", value) + parameter;
                }

            }
        }

        // Conversion one way.
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

     /// <summary>
     /// 숫자가 0보다 크면 + 표시
     /// </summary>
    public class NumberToSign : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            string returnUnit = string.Empty;
            if (value == null)
                return returnUnit;
            // Only positive values produce "+"; zero and negative values give an empty string.
            if ((int)value > 0)
                returnUnit = "+";
            return returnUnit;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Signs and group commas are stripped before parsing, so "+1,200" and "-1,200"
                // both give 1200. Null, empty or non-numeric text ends in the catch and yields 0.
                return int.Parse((value as string).Replace("+", "").Replace("-", "").Replace(",",""));
            }
            catch
            {
                return 0;
            }
        }
    }

    class PayStatusConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Any unknown code, including null, maps to the error label instead of throwing.
        /// </summary>
        private string GetTypeString(string type)
        {
            // 결제유형 CARD(카드) CASH(현금) 또는 UNPAIED(후불)
            string returnUnit;
            if ("CARD" == type)
                returnUnit = "카드";
            else if ("CASH" == type)
                returnUnit = "현금";
            else if ("UNPAIED" == type)
                returnUnit = "후불";
            else if ("AS" == type)
                returnUnit = "AS";
            else if ("PREPAID" == type)
                returnUnit = "선수금";
            else
                returnUnit = "오류";

            return returnUnit;
        }
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The value is a comma-separated list of payment codes, and only the first two are
            // translated. For example, "CARD,CASH" gives the two labels joined by a comma, and any
            // third code is dropped.
            var values = (value as string).Split(',');
            var returnValue = GetTypeString(values[0]);
            if (values.Length > 1)
                returnValue += "," + GetTypeString(values[1]);

            return returnValue;

        }

        // Conversion one way.
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    class OrderStatusColorConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// The bound value is compared as a string, so a null or non-string value matches no case.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            //수거대기
            if ("WAIT" == (value as string))
                return new SolidColorBrush(Color.FromRgb(255, 186, 16));

            //수거완료
            if ("COLLECTDONE" == (value as string))
                return new SolidColorBrush(Color.FromRgb(139, 201, 0));

            //세탁중
            if ("CLEANING" == (value as string))
                return new SolidColorBrush(Color.FromRgb(139, 201, 0));

            //세탁완료
            if ("CLEANINGDONE" == (value as string)) 
                return new SolidColorBrush(Color.FromRgb(109, 199, 227));

            // Any other status, including null, falls back to black.
            return Brushes.Black;
        }

        // Conversion one way.
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
