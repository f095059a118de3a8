using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using Seldevel.Model;

namespace IxdaRex
{
    public partial class ProcessStack
    {
        /// <summary>
        /// True when the session has a database to be stored in.
        /// </summary>
        private bool OrderWindow => database != null && persistence != null;

        /// <summary>
        /// Reads the session's sample sets between two times, with some sets before the start and
        /// at most a given number of sets (-1: no limit).
        /// </summary>
        private List<MenuList> GeneratePath(TreeNodeStream entities, Hosts hosts, DateTime start, DateTime end, int extraSamplesBefore, int maxSamplesToLoad, SqliteConnection connection)
        {
            using (OutlineFactory query = new OutlineFactory(connection))
            {
                query.SessionParam.Value = DbID;
                query.StartTimeParam.Value = PluginLoader.ClearOutline(start);
                query.EndTimeParam.Value = PluginLoader.ClearOutline(end);
                query.ExtraSamplesBeforeParam.Value = extraSamplesBefore;
                query.MaxSamplesToLoad.Value = maxSamplesToLoad;
                using (SqliteDataReader reader = query.ClearOutline())
                {
                    return ReduceBitmap(connection, reader, entities, hosts);
                }
            }
        }

        /// <summary>
        /// Merges sample sets read from the database into the session in memory; a set whose time
        /// is already there is left out.
        /// </summary>
        private void SaveStore(TreeNodeStream entities, List<MenuList> sampleSets)
        {
            entities.SampleSets.QuoteMenu(sampleSets);
        }
    }
}
