using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Cyvevia.Bureau.DragDrop.Utilities
{
    public static class TypeUtilities
    {
        /// <summary>
        /// Copies the items into a List&lt;T&gt; whose T is the most derived type common to all of
        /// them (object when there are none), so the result can be read back as IEnumerable&lt;T&gt;.
        /// </summary>
        public static IEnumerable CreateDynamicallyTypedList(IEnumerable source)
        {
            var items = source.Cast<object>().ToList();
            var types = items.Where(x => x != null).Select(x => x.GetType()).ToList();
            var type = types.FirstOrDefault() ?? typeof(object);
            while (!types.All(type.IsAssignableFrom))
            {
                type = type.BaseType;
            }

            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
            foreach (var item in items)
            {
                list.Add(item);
            }

            return list;
        }
    }
}
