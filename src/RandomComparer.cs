using System.Runtime.CompilerServices;

namespace IxdaRex
{
    /// <summary>
    /// The summary's "random" sort: rows in an order of their own that stays the same while the
    /// comparer lives. DialogToken.RebuildToolbox records it as the average column (PageInvoker).
    /// </summary>
    public class RandomComparer : MethodStack
    {
        private readonly int seed = new System.Random().Next();

        public override int Compare(ProjectSet x, ProjectSet y)
        {
            return (RuntimeHelpers.GetHashCode(x) ^ seed).CompareTo(RuntimeHelpers.GetHashCode(y) ^ seed);
        }
    }
}
