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
        private List<MenuList> GeneratePath(TreeNodeStream keywordsList, Hosts pathHandle, DateTime userData, DateTime versionLength, int nodeMap, int variableList, SqliteConnection connection)
        {
            using (OutlineFactory query = new OutlineFactory(connection))
            {
                query.SessionParam.Value = DbID;
                query.StartTimeParam.Value = PluginLoader.ClearOutline(userData);
                query.EndTimeParam.Value = PluginLoader.ClearOutline(versionLength);
                query.ExtraSamplesBeforeParam.Value = nodeMap;
                query.MaxSamplesToLoad.Value = variableList;
                using (SqliteDataReader reader = query.ClearOutline())
                {
                    return ReduceBitmap(connection, reader, keywordsList, pathHandle);
                }
            }
        }

        /// <summary>
        /// Merges sample sets read from the database into the session in memory; a set whose time
        /// is already there is left out.
        /// </summary>
        private void SaveStore(TreeNodeStream keywordsList, List<MenuList> pathHandle)
        {
            keywordsList.SampleSets.QuoteMenu(pathHandle);
        }
    }
}
