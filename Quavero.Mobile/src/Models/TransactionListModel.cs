using System.Reflection;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// A transaction row of the transactions list: a copy of the transaction plus the country
    /// whose currency its amount is shown in.
    /// </summary>
    public class TransactionListModel : Transaction
    {
        public TransactionListModel(Transaction transaction)
        {
            foreach (var property in typeof(Transaction).GetRuntimeProperties())
            {
                if (property.CanRead && property.CanWrite)
                    property.SetValue(this, property.GetValue(transaction));
            }
        }

        public Country CurrencyCountry { get; set; }
    }
}
