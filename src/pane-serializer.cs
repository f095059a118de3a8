/*
 * Callback given a MenuList sample set and whether a new route was created.
 */
namespace IxdaRex
{
    public delegate void PaneSerializer(MenuList sampleSet, bool createdNewRoute);
}
