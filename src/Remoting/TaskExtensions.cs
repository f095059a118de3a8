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

            // The dictionary is not synchronized, so concurrent first calls for a new task type
            // can race on this cache.
            if (generatedDelegates.TryGetValue(task.GetType(), out resultGetter))
            {
                return resultGetter(task);
            }
            else
            {
                // GetProperty returns null for a plain Task, so calling this on a non-generic task
                // throws NullReferenceException.
                var resultProp = task.GetType().GetProperty("Result");

                resultGetter = resultProp.GetValue;

                generatedDelegates[task.GetType()] = resultGetter;

                return resultGetter(task);
            }
        }


    }
}
