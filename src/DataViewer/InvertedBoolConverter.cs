using System.Globalization;

namespace DataViewer
{
    /// <summary>
    /// Binds a view to the opposite of a bool, e.g. hides the graph while the signal search has focus.
    /// </summary>
    public class InvertedBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;
    }
}
