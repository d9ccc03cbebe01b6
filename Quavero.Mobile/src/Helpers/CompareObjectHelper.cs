using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Quavero.Mobile.Helpers
{
	public static class CompareObjectHelper
	{
		static bool IsEnumerableType(TypeInfo typeInfo)
		{
			return (typeof(IEnumerable)).GetTypeInfo().IsAssignableFrom(typeInfo);
		}

		/// <summary>
		/// Returns only the properties declared on the type and its direct base. Properties
		/// declared further up the hierarchy are not visited.
		/// </summary>
		static IEnumerable<PropertyInfo> GetProperties(TypeInfo typeInfo)
		{
			var properties = new List<PropertyInfo>();

			if (typeInfo.AsType() == typeof(object))
				return properties;

			if (typeInfo.BaseType != typeof(object))
				properties.AddRange(typeInfo.BaseType.GetTypeInfo().DeclaredProperties);

			properties.AddRange(typeInfo.DeclaredProperties);
			return properties;
		}

		/// <summary>
		/// Searches up the base types until the property is found. Returns null if no type below
		/// object declares it.
		/// </summary>
		static object GetPropertyValue(TypeInfo typeInfo, string propertyName, object obj)
		{
			var propertyInfo = typeInfo.GetDeclaredProperty(propertyName);
			while (propertyInfo == null)
			{
				propertyInfo = typeInfo.GetDeclaredProperty(propertyName);

				if (propertyInfo == null && typeInfo.AsType() == typeof(object)) break;

				typeInfo = typeInfo.BaseType.GetTypeInfo();
			}

			return propertyInfo == null ? null : propertyInfo.GetValue(obj, null);
		}

		static void SetPropertyValue(TypeInfo typeInfo, string propertyName, object obj, object value)
		{
			var propertyInfo = typeInfo.GetDeclaredProperty(propertyName);
			if (propertyInfo != null)
				propertyInfo.SetValue(obj, value);
			else
				SetPropertyValue(typeInfo.BaseType.GetTypeInfo(), propertyName, obj, value);
		}

		/// <summary>
		/// Overwrites self with the property values from to, skipping names in ignore and read-only
		/// properties. Nested objects are updated in place. If either argument is null, self is
		/// simply replaced by to.
		/// </summary>
		public static void Compare<T>(ref T self, T to, Type inType = null, params string[] ignore) where T : class
		{
			if (self == null || to == null)
			{
				self = to;
				return;
			}

			var cType = inType;
			if (inType == null)
				cType = typeof(T);

			var skipIgnoreList = new List<string>(ignore);
			var typeInfo = cType.GetTypeInfo();
			foreach (var pi in GetProperties(typeInfo))
			{
				if (skipIgnoreList.Contains(pi.Name) || !pi.CanWrite)
					continue;

				var selfValue = GetPropertyValue(typeInfo, pi.Name, self);
				var toValue = GetPropertyValue(typeInfo, pi.Name, to);

				// A null on either side writes the value from to, so a null in to clears the
				// property on self.
				if (selfValue == null || toValue == null)
				{
					SetPropertyValue(typeInfo, pi.Name, self, toValue);
					continue;
				}

				// If the property is a value type a simple Equals comparison will suffice.
				var piTypeInfo = pi.PropertyType.GetTypeInfo();
				if (piTypeInfo.IsValueType || piTypeInfo.IsPrimitive || piTypeInfo.IsEnum || pi.PropertyType == typeof(String) || pi.PropertyType == typeof(DateTimeOffset) || pi.PropertyType == typeof(DateTimeOffset?)
					|| pi.PropertyType == typeof(DateTime) || pi.PropertyType == typeof(DateTime?) || pi.PropertyType == typeof(decimal) || pi.PropertyType == typeof(decimal?))
				{
					// The reference check skips Equals when both sides are the same instance.
					// Boxed values compare by value through Equals.
					if (selfValue != toValue && !selfValue.Equals(toValue))
					{
						SetPropertyValue(typeInfo, pi.Name, self, toValue);
					}
				}
				else if (IsEnumerableType(piTypeInfo))
				{
					var enumerable1 = ((IEnumerable)selfValue).Cast<object>();
					var enumerable2 = ((IEnumerable)toValue).Cast<object>();
					// A different count replaces the whole collection.
					if (enumerable1.Count() != enumerable2.Count())
					{
						SetPropertyValue(typeInfo, pi.Name, self, toValue);
						continue;
					}

					for (var count = 0; count <= enumerable1.Count() - 1; count++)
					{
						// Get the items in the enumerables.
						var item1 = enumerable1.ElementAt(count);
						var item2 = enumerable2.ElementAt(count);
						if (item1 == null && item2 == null)
							continue;

						var t = item2 == null ? item1.GetType() : item2.GetType();
						Compare(ref item1, item2, t);
					}

					// The collection from to is always assigned at the end, even when the counts
					// match.
					SetPropertyValue(typeInfo, pi.Name, self, toValue);
				}
				else
				{
					// Both values are non-null here, so the nested object is changed through its
					// own properties and the property itself is not reassigned.
					Compare(ref selfValue, toValue, selfValue != null ? selfValue.GetType() : toValue.GetType());
				}
			}
		}
	}
}
