using System.Collections.Generic;
using System.Collections.ObjectModel;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile
{
    public static class EnumerableExtensions
    {
        #region Extensions to Help with ObservableConcurrentCollections and MobileServiceCollecitons

        /// <summary>
        /// Null gives a new empty collection. An existing ObservableCollection, including
        /// MobileServiceCollections, is returned as the same instance, so later edits change the
        /// caller's collection. Anything else is copied.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> elements)
        {
            if (elements == null)
            {
                return new ObservableCollection<T>();
            }

            var mobileServiceCollection = elements as MobileServiceCollection<T>;
            if (mobileServiceCollection != null)
            {
                return mobileServiceCollection;
            }

            var mobileServiceCollection2 = elements as MobileServiceCollection<T, T>;
            if (mobileServiceCollection2 != null)
            {
                return mobileServiceCollection2;
            }

            var collection = elements as ObservableCollection<T>;
            if (collection == null)
            {
                collection = new ObservableCollection<T>(elements);
            }

            return collection;
        }

        /// <summary>
        /// Adds items one at a time, so an ObservableCollection raises one change event per item. A
        /// null collection or null elements does nothing.
        /// </summary>
        public static void AddRange<T>(this Collection<T> collection, IEnumerable<T> elements)
        {
            if (collection == null)
            {
                return;
            }

            if (elements == null)
            {
                return;
            }

            foreach (T element in elements)
            {
                collection.Add(element);
            }
        }

        /// <summary>
        /// Removes the first equal match for each element. Elements not present are ignored.
        /// </summary>
        public static void RemoveRange<T>(this Collection<T> collection, IEnumerable<T> elements)
        {
            if (collection == null)
            {
                return;
            }

            if (elements == null)
            {
                return;
            }

            foreach (T element in elements)
            {
                collection.Remove(element);
            }
        }
        #endregion
    }
}
