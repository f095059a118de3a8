/*
 * Keeps one shared Tuple of AssemblyOptions and XmlFileSettings, null until assigned.
 */
using System;

namespace IxdaRex;

internal sealed class DirectoryToken
{
  internal static Tuple<AssemblyOptions, StoreDesigner.XmlFileSettings> currentWrapper;
}
