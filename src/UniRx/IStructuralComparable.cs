/*
 * Declares ordering by contents, with element comparisons delegated to a supplied comparer.
 */
using System.Collections;

namespace UniRx
{
    public interface IStructuralComparable
    {
        int CompareTo(object other, IComparer comparer);
    }
}
