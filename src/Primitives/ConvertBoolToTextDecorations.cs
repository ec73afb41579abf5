/*
 * Turns a true binding value into an underline decoration and false into null, meaning no
 * decoration; converting back is refused.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace QuabeDor.Primitives
{
    public class ConvertBoolToTextDecorations : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing needs a boxed bool, so a null or any other type throws here instead of
            // reaching the null branch.
            bool b = (bool)value;
            if (b == true)
            {
                return TextDecorations.Underline;
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Not supported");
        }

        #endregion
    }
}
