/*
 * Thin wrappers over TeldeRix.list: a Pair whose constructor fills both members, extension methods
 * that return list's sequence functions' results unchanged, and a three-item holder. Laziness and
 * empty-input behavior are therefore whatever list's functions give.
 */
using System;
using System.Collections.Generic;

namespace TeldeRix.Utilities
{
    class Pair<T1, T2> : list.Pair<T1, T2>
    {
        public Pair(T1 aFirst, T2 aSecond)
        {
            First = aFirst;
            Second = aSecond;
        }
    }

    /// <summary>
    /// The sequence functions of TeldeRix.list as extension methods.
    /// </summary>
    static class ListExtensions
    {
        public static IEnumerable<list.Pair<T, T>> Convolve<T>(this IEnumerable<T> aSequence)
        {
            return list.Convolve(aSequence);
        }

        public static IEnumerable<TR> FoldList<T, TR>(this IEnumerable<T> aList, Func<TR, T, TR> aFunc, TR aAcc)
        {
            return list.FoldList(aList, aFunc, aAcc);
        }

        public static IEnumerable<list.Pair<T1, T2>> Zip<T1, T2>(this IEnumerable<T1> aList1, IEnumerable<T2> aList2)
        {
            return list.Zip(aList1, aList2);
        }
    }
}

namespace TeldeRix
{
    /// <summary>
    /// Its items are settable and it is a class, so every reference shares one instance.
    /// </summary>
    class Tuple<T1, T2, T3>
    {
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
        public T3 Item3 { get; set; }
    }
}
