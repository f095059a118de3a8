/*
 * Contract with a single method that returns a list of DirectoryEditor items; each implementer
 * decides how that list is built.
 */
using System.Collections.Generic;

namespace IxdaRex
{
    public interface ActivityOptions
    {
        IList<DirectoryEditor> ReduceMethod();
    }
}
