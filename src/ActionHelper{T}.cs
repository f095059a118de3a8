/*
 * Declares an asynchronous contract that produces a T for a given ImageScope.
 */
using System.Threading.Tasks;

namespace IxdaRex
{
    public interface ActionHelper<T> : ActivatorOptions where T : ConditionManager
    {
        Task<T> RebuildMenu(ImageScope scope);
    }
}
