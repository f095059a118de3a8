/*
 * Callback given an EmulatorResolver, a ProcessStack and a newly-persisted flag.
 */
namespace IxdaRex
{
    public delegate void PathAttribute(EmulatorResolver persist, ProcessStack session, bool newlyPersisted);
}
