/*
 * One-way binding converter from a status code to display text: null becomes empty text, an int
 * not defined in ServerMessageStatCode shows as its digits, and a defined one is localized.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Common.Converters
{
    /// <summary>
    /// Shows a ServerMessageStatCode (or its int) as its localised text.
    /// </summary>
    public class OperateSatatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // Accepts the enum itself or any number Convert can turn into an int, so both raw
            // codes and enum values display.
            int code = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
            if (!Enum.IsDefined(typeof(ServerMessageStatCode), code))
            {
                return code.ToString(CultureInfo.InvariantCulture);
            }
            return Utils.Localize("ui.common.serverstat." + ((ServerMessageStatCode)code).ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Display only: a two-way binding through this converter throws when it writes back.
            throw new NotSupportedException();
        }
    }
}
