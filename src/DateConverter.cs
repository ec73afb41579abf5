/*
 * Formats a DateTime as a short date string for one-way WPF bindings, using the current thread's
 * culture; converting back is refused with an exception.
 */
namespace QuabeDor
{
    using System;
    using System.Windows.Data;
    using System.Globalization;
    using System.Threading;

    [ValueConversion(typeof(DateTime), typeof(String))]
    public class DateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DateTime date = (DateTime)value;
            // The culture passed in by the binding is discarded here.
            culture = Thread.CurrentThread.CurrentCulture;
            return date.ToString("d", culture);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("The ConvertBack method is not implemented because this Converter should only be used in a one-way Binding.");
        }
    }
}
