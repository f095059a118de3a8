/*
 * Keeps one shared WPF DependencyObject in a static field, null until assigned.
 */
using System.Windows;

namespace IxdaRex;

internal sealed class FormAttributeStreamSettings
{
  internal static DependencyObject currentWrapper;
}
