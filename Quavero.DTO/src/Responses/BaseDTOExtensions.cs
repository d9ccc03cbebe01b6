using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Quavero.DTO.Responses
{
    public static class BaseDTOExtensions
    {
        /// <summary>
        /// Raises PropertyChanged on the item for the property the expression names, e.g.
        /// item.RaisePropertyChanged(x => x.Price) raises "Price".
        /// </summary>
        public static void RaisePropertyChanged<T, TProperty>(this T item, Expression<Func<T, TProperty>> property) where T : BaseDTO
        {
            var member = (MemberExpression)property.Body;
            item.OnPropertyChanged(new PropertyChangedEventArgs(member.Member.Name));
        }
    }
}
