/*
 * Functional-style sequence helpers: folds, maps, filters and pairing of neighbouring elements.
 * Convolve combines Most and Rest through Zip to yield each element with its successor. FoldList,
 * both Maps, Filter and Zip are lazy, so the caller's functions run only when the result is
 * enumerated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TeldeRix
{
    class list
    {
        /// <summary>
        /// Applies func left to right, starting from acc; an empty list returns acc. With addition,
        /// [1, 2, 3] and 0 give 6.
        /// </summary>
        public static TR Fold<T, TR>(IEnumerable<T> list, Func<TR, T, TR> func, TR acc)
        {
            var result = acc;
            foreach (var item in list)
                result = func(result, item);
            return result;
        }

        /// <summary>
        /// Yields every running accumulator but not the seed: [1, 2, 3] with addition and 0 yields
        /// 1, 3, 6; an empty list yields nothing.
        /// </summary>
        public static IEnumerable<TR> FoldList<T, TR>(IEnumerable<T> list, Func<TR, T, TR> func, TR acc)
        {
            var result = acc;
            foreach (var item in list)
            {
                result = func(result, item);
                yield return result;
            }
            
        }
        public static void ForEach<T>(IEnumerable<T> list, Action<T> func)
        {
            foreach (var item in list)
                func(item);
        }


        public static IEnumerable<TR> Map<T, TR>(IEnumerable<T> list, Func<T, TR> func)
        {
            return list.Select(item => func(item));
        }


        /// <summary>
        /// Non-generic overload for untyped collections; each element reaches func as object.
        /// </summary>
        public static IEnumerable<TR> Map<TR>(IEnumerable list, Func<object, TR> func)
        {
            foreach (var item in list)
                yield return func(item);
        }


        public static IEnumerable<T> Filter<T>(IEnumerable<T> list, Func<T, bool> pred)
        {
            return list.Where(item => pred(item));
        }

        /// <summary>
        /// Enumerates the sequence twice, once to count and once to take; on an empty sequence
        /// Count() - 1 is -1 and Take returns nothing.
        /// </summary>
        public static IEnumerable<T> Most<T>(IEnumerable<T> aSequence)
        {
            return aSequence.Take(aSequence.Count() - 1);
        }

        public static IEnumerable<T> Rest<T>(IEnumerable<T> aSequence)
        {
            return aSequence.Skip(1);
        }

        /// <summary>
        /// [a, b, c] gives (a, b) and (b, c); fewer than two elements give nothing.
        /// </summary>
        public static IEnumerable<Pair<T, T>> Convolve<T>(IEnumerable<T> aSequence)
        {
            return Zip(Most(aSequence), Rest(aSequence));
        }

        public static IEnumerable<Pair<T1, T2>> Zip<T1, T2>(IEnumerable<T1> list1,IEnumerable<T2> list2)
        {
            using (var e1 = list1.GetEnumerator())
            using (var e2 = list2.GetEnumerator())
            {
                // Stops at the shorter sequence; because of &&, e2 is not advanced once e1 is
                // exhausted.
                while (e1.MoveNext() && e2.MoveNext())
                {
                    yield return new Pair<T1, T2>
                    {
                        First = e1.Current,
                        Second = e2.Current
                    };
                }
            }
        }

        public class Pair<T1, T2>
        {
            public T1 First { get; set; }
            public T2 Second { get; set; }
        }

        public static void DebugPrint<T>(IEnumerable<T> list)
        {
            foreach (var item in list)
            {
                item.GetType();
            }
        }
    }

    
}
