/*
 * Load-result callback with missing route ids, failed sample-set ids, a deletion count and
 * deletion exceptions.
 */
using System;

namespace IxdaRex
{
    public delegate void PaneLoader(int[] missingRouteDbIDs, int[] failedSampleSetIDLoads, int deletedSampleSetCount, System.Exception[] deletionExceptions);
}
