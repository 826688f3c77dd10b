/*
 * Adds index, removal and sorting helpers that work directly on a protobuf RepeatedField and
 * change it in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf.Collections;

namespace Proto.ProtoTransfers
{
    /// <summary>
    /// List methods that RepeatedField lacks.
    /// </summary>
    public static class RepeatedFieldExtension
    {
        public static void RemoveLastEx<T>(this RepeatedField<T> list)
        {
            // An empty field gives index -1 here, so RemoveAt throws instead of doing nothing.
            list.RemoveAt(list.Count - 1);
        }

        /// <summary>
        /// Index of the first item that matches, or -1.
        /// </summary>
        public static int IndexOfEx<T>(this RepeatedField<T> list, Func<T, bool> match)
        {
            for (var i = 0; i < list.Count; i++)
                if (match(list[i]))
                    return i;
            return -1;
        }

        public static int LastIndexOfEx<T>(this RepeatedField<T> list, T item)
        {
            for (var i = list.Count - 1; i >= 0; i--)
                if (EqualityComparer<T>.Default.Equals(list[i], item))
                    return i;
            return -1;
        }

        public static void RemoveAllEx<T>(this RepeatedField<T> list, Func<T, bool> match)
        {
            // ToList takes a snapshot first, because removing while Where is still enumerating the
            // field would throw. Each Remove drops the first equal item, so duplicates are removed
            // once per match.
            foreach (var item in list.Where(match).ToList())
                list.Remove(item);
        }

        public static void Sort<T>(this RepeatedField<T> list)
        {
            // The method group becomes a Comparison<T>, so this calls the overload below rather
            // than itself.
            list.Sort(Comparer<T>.Default.Compare);
        }

        /// <summary>
        /// Sorts in place: the field itself is reordered.
        /// </summary>
        public static void Sort<T>(this RepeatedField<T> list, Comparison<T> comparison)
        {
            // List.Sort is unstable, so equal items may change order. For example, [3,1,2] is
            // copied, sorted to [1,2,3], and written back after Clear.
            var sorted = list.ToList();
            sorted.Sort(comparison);
            list.Clear();
            list.AddRange(sorted);
        }
    }
}
