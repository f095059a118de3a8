/*
 * Keeps one shared RegistryEventArgs value that every caller reads and writes.
 */
namespace IxdaRex;

internal sealed class DeploymentTokenStreamSettings
{
  internal static RegistryEventArgs currentWrapper;
}
