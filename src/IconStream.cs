/*
 * Marker attribute: DriveSet flags the notice of a property carrying it as Ignored.
 */
using System;

namespace IxdaRex
{
    class IconStream : Attribute
    {
    }
}
