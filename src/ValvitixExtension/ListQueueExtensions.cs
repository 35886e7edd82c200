using System.Collections.Generic;

namespace ValvitixExtension
{
    /// <summary>
    /// Queue operations on a List whose head is index 0.
    /// </summary>
    public static class ListQueueExtensions
    {
        public static void Enqueue<T>(this List<T> list, T item)
        {
            list.Add(item);
        }

        public static T Dequeue<T>(this List<T> list)
        {
            T item = list[0];
            list.RemoveAt(0);
            return item;
        }

        public static T Peek<T>(this List<T> list)
        {
            return list[0];
        }
    }
}
