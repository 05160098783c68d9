/*
 * Converts any enumerable binding value into a new mutable list, in both directions. ConvertToList
 * checks that the target type is an allowed collection interface and picks a concrete list type
 * for it. It then copies the source items into that list one by one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Views
{
    public sealed class EnumerableToListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertToList(value, targetType);
        }

        /// <summary>
        /// Uses the same logic as Convert, so a value sent back to the source is also a fresh list
        /// of the same items.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertToList(value, targetType);
        }

#pragma warning disable RECS0163
        private static object ConvertToList(object value, Type targetType)
        {
#pragma warning disable RECS0183
            if (targetType == null) throw new ArgumentNullException(nameof(targetType), "Converter.Convert\'s First Parameter");
#pragma warning restore RECS0183

            var collectionType = typeof(IList);
            var enumerableType = typeof(System.Collections.IEnumerable);
            var collectionGenericType = typeof(IList<>);
            var enumerableGenericType = typeof(IEnumerable<>);

            var cannotinstanciate = !targetType.IsInterface;

            // True unless targetType matches IList<> or IEnumerable<> through ReflectionHelper, or
            // is exactly IList or IEnumerable.
            var isUnsupportedType = !ReflectionHelper.IsMatchingGenericType(targetType, collectionGenericType) && !ReflectionHelper.IsMatchingGenericType(targetType, enumerableGenericType) && targetType != collectionType && targetType != enumerableType;
            var isReceiveBothCollectionElement = (!collectionType.IsAssignableFrom(targetType) || enumerableType.IsAssignableFrom(targetType));

            // Any concrete class or other interface ends here with an ArgumentException.
            if (isReceiveBothCollectionElement && (cannotinstanciate || isUnsupportedType))
                throw new ArgumentException("Only IList, IEnumerable, IList<T> or IEnumerable<T> types are allowed", nameof(targetType));
            IList list;

            if (targetType.IsInterface)
            {
                if (ReflectionHelper.IsMatchingGenericType(targetType, collectionGenericType))
                {
                    // For IList<T>, the element type is kept. For example, IList<AccountObject>
                    // yields List<AccountObject>.
                    list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(targetType.GenericTypeArguments));
                }
                else
                {
                    // IList, IEnumerable and IEnumerable<T> all get List<object>, so
                    // IEnumerable<string> yields List<object> and its element type is lost.
                    list = (IList)Activator.CreateInstance(typeof(List<object>));
                }
            }

            else
            {
                list = (IList)Activator.CreateInstance(targetType);
            }

            // A null value gives an empty list instead of null, so the binding target still
            // receives a collection.
            if (value == null)
                return list;  //return blank collection

            //Get Old Value
            foreach (var v in (IEnumerable)value)
            {

                // A value that is not IEnumerable fails the cast above. A typed list also rejects
                // items of the wrong element type through IList.Add.
                list.Add(v);
            }

            return list;
        }
#pragma warning restore RECS0163
    }
}
