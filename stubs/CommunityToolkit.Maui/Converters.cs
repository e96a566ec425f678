// Stand-in for CommunityToolkit.Maui's converters used by the app's views.
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CommunityToolkit.Maui.Converters
{
    // Lets a converter be written inline in XAML, e.g. Converter={toolkit:InvertedBoolConverter}.
    public abstract class ConverterExtension : IMarkupExtension
    {
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }

    public class InvertedBoolConverter : ConverterExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is false;

        /// <summary>
        /// Throws here, while the toolkit's InvertedBoolConverter converts back by inverting the
        /// bool.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class IsNullConverter : ConverterExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    // True when the value equals the enum value given as the parameter.
    public class EnumToBoolConverter : ConverterExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is Enum && value.Equals(parameter);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Only three conditions exist here; the toolkit's enum also has Exact, GreaterThan and
    /// LessThan, which compare the count of true values with the converter's Count.
    /// </summary>
    public enum MultiBindingCondition
    {
        None,
        All,
        Any
    }

    // Combines bools: All true, Any true, or None true.
    public class VariableMultiValueConverter : ConverterExtension, IMultiValueConverter
    {
        public MultiBindingCondition ConditionType { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var flags = (values ?? []).Select(v => v is true).ToList();
            return ConditionType switch
            {
                MultiBindingCondition.All => flags.All(f => f),
                MultiBindingCondition.Any => flags.Any(f => f),
                _ => !flags.Any(f => f)
            };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
