/*
 * Two sequence helpers: a lazy breadth-first walk and a one-item sequence wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ION.Collections
{
  public static class EnumerableExtensions
  {
    /// <summary>
    /// Yields each item before its children, level by level; a null source yields nothing, and a
    /// node reached twice is yielded twice.
    /// </summary>
    public static IEnumerable<T> SelectRecursive<T>(this IEnumerable<T> subjects, Func<T,IEnumerable<T>> childrenSelector)
    {
      if (subjects == null) { yield break; }

      var queue = new Queue<T>(subjects);

      while (queue.Count > 0)
      {
        var item = queue.Dequeue();
        yield return item;

        foreach (var child in childrenSelector(item)) { queue.Enqueue(child); }
      }
    }

    public static IEnumerable<T> AsEnumerable<T>(this T item)
    {
      yield return item;
    }
  }
}
