/*
 * Turns a category code bound from the view into a pack URI string for a product image, choosing a
 * highlighted variant when the converter parameter is "click". Convert checks the value against
 * eight codes, CAT001 through CAT008, in a fixed if/else chain. Each code has a normal image and a
 * _click image under images/AddOrder/Product in the PelnoZa assembly. Any code outside that set
 * leaves the result null. ConvertBack throws NotSupportedException, so the converter works only in
 * one-way bindings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelnoZa.View.Converters {
    class CategoryImageConverter : System.Windows.Data.IValueConverter {
        
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture) {

            // A non-string value becomes null through the as cast and matches no code, so the
            // method returns null instead of throwing.
            string productCode = value as string;
            // Only the exact, case-sensitive string "click" selects the _click image; a null,
            // missing or different parameter gives the normal image.
            string color = parameter as string;

            string pack_uri = null;

            // Example: value "CAT003" with parameter "click" yields
            // "/PelnoZa;component/images/AddOrder/Product/3 bottom_click.png", and the same code
            // with no parameter yields the "3 bottom.png" path.
            if (productCode == "CAT001") {
                if (color == "click")
                    pack_uri = "/PelnoZa;component/images/AddOrder/Product/1 outer_click.png";
                else
                    pack_uri = "/PelnoZa;component/images/AddOrder/Product/1 outer.png";
            
            }  else if (productCode == "CAT002") {
                if (color == "click")
                    pack_uri = "/PelnoZa;component/images/AddOrder/Product/2 top_click.png";
                else
                    pack_uri = "/PelnoZa;component/images/AddOrder/Product/2 top.png";
            
            } else if (productCode == "CAT003") {
                if (color == "click")
                    pack_uri = "/PelnoZa;component/images/AddOrder/Product/3 bottom_click.png";
                else
                    pack_uri = "/PelnoZa;component/images/AddOrder/Product/3 bottom.png";
            
            } else if (productCode == "CAT004") {
                if (color == "click")
                    pack_uri = "/PelnoZa;component/images/AddOrder/Product/4 bag_click.png";
                else
                    pack_uri = "/PelnoZa;component/images/AddOrder/Product/4 bag.png";
            
            } else if (productCode == "CAT005") {
                if (color == "click")
                    pack_uri = "/PelnoZa;component/images/AddOrder/Product/5 shoes_click.png";
                else
                    pack_uri = "/PelnoZa;component/images/AddOrder/Product/5 shoes.png";
            
            } else if (productCode == "CAT006") {
                if (color == "click")
                    pack_uri = "/PelnoZa;component/images/AddOrder/Product/6 acc_click.png";
                else
                    pack_uri = "/PelnoZa;component/images/AddOrder/Product/6 acc.png";
            
            } else if (productCode == "CAT007") {
                if (color == "click")
                    pack_uri = "/PelnoZa;component/images/AddOrder/Product/7 bedding_click.png";
                else
                    pack_uri = "/PelnoZa;component/images/AddOrder/Product/7 bedding.png";
            
            } else if (productCode == "CAT008") {
                if (color == "click")
                    pack_uri = "/PelnoZa;component/images/AddOrder/Product/8 repair_click.png";
                else
                    pack_uri = "/PelnoZa;component/images/AddOrder/Product/8 repair.png";
            }

            // Still null when the code matched none of the eight branches.
            return pack_uri;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture) {
            // Any binding that tries to write back through this converter ends here with an
            // exception.
            throw new NotSupportedException();
        }
    }
}
