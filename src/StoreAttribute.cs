/*
 * Defines four enum members numbered 0 through 3 explicitly, fixing their stored numbers.
 */
using System.Windows;
using System.Windows.Controls;

#pragma warning disable 649
#pragma warning disable 169

namespace IxdaRex {
    public enum StoreAttribute {
        Host = 0,
        database = 1,
        Port = 2,
        authorizationPolicy = 3,
    }
}
