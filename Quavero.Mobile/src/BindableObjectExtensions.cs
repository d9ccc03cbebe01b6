using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Xamarin.Forms;

namespace Quavero.Mobile
{
    public static class BindableObjectExtensions
    {
        #region Setting and Getting Bindable Properties
        
        /// <summary>
        /// Typed wrapper over GetValue. The cast throws if the stored value is of another type.
        /// </summary>
        public static T GetValue<T>(this BindableObject bindableObject, BindableProperty property)
        {
            return (T) bindableObject.GetValue(property);
        }

        /// <summary>
        /// Binds to the member path the expression names, e.g. vm => vm.Model.Name gives "Model.Name".
        /// </summary>
        public static void SetBinding<TSource>(this BindableObject bindableObject, BindableProperty targetProperty,
            Expression<Func<TSource, object>> sourceProperty, BindingMode mode = BindingMode.Default,
            IValueConverter converter = null, string stringFormat = null)
        {
            var names = new List<string>();
            var body = sourceProperty.Body is UnaryExpression unary ? unary.Operand : sourceProperty.Body;
            for (var member = body as MemberExpression; member != null; member = member.Expression as MemberExpression)
            {
                names.Insert(0, member.Member.Name);
            }
            bindableObject.SetBinding(targetProperty, new Binding(string.Join(".", names), mode, converter, null, stringFormat));
        }
        #endregion
    }
}
