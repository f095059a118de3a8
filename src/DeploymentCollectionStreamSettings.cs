/*
 * Keeps one shared FunctionDesigner array in a static field, null until assigned.
 */
namespace IxdaRex;

internal sealed class DeploymentCollectionStreamSettings
{
  internal static FunctionDesigner[] currentWrapper;
}
