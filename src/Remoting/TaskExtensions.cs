using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Remoting
{
    /// <summary>
    /// Reads Result from any Task&lt;T&gt; by reflection, for callers that know the task only as
    /// Task.
    /// </summary>
    public static class TaskExtensions
    {
        delegate object ResultGetter(Task task);

        static Dictionary<Type, ResultGetter> generatedDelegates = new Dictionary<Type, ResultGetter>();

        public static object GetResult(this Task task)
        {
            ResultGetter resultGetter;

            // The dictionary is guarded by a lock on itself, so concurrent first calls for a new
            // task type at worst build the same getter twice.
            bool found;
            lock (generatedDelegates)
            {
                found = generatedDelegates.TryGetValue(task.GetType(), out resultGetter);
            }
            if (found)
            {
                return resultGetter(task);
            }
            else
            {
                // GetProperty returns null for a plain Task, so calling this on a non-generic task
                // throws NullReferenceException.
                var resultProp = task.GetType().GetProperty("Result");

                resultGetter = resultProp.GetValue;

                lock (generatedDelegates)
                {
                    generatedDelegates[task.GetType()] = resultGetter;
                }

                return resultGetter(task);
            }
        }


    }
}
