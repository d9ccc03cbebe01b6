using System;
using System.Globalization;
using Quavero.Enum;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class TransactionStatusOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Transactions still pending are dimmed.
            var status = value as TransactionStatus?;
            // Null, non-status values and every other status, Unpaid included, keep full opacity.
            return status == TransactionStatus.Pending ||
                   status == TransactionStatus.ConfirmedPending ||
                   status == TransactionStatus.ChallengedPending
                ? 0.5d
                : 1d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
