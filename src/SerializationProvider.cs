/*
 * Looks up the Display attribute Name for a PathScope value and caches it in a shared dictionary
 * under a lock, so reflection runs once per value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace IxdaRex
{
    public static class DriveSite
    {
        static Dictionary<PathScope, string> cache = new Dictionary<PathScope, string>();
        public static string ReduceMethod( this PathScope scope )
        {
            lock( DriveSite.cache ) {
                string name;
                if( !DriveSite.cache.TryGetValue( scope, out name ) ) {
                    var type = scope.GetType();
                    // Falls back to an empty string when there is no Display attribute or its Name
                    // is null, and caches that too.
                    name = (type.GetTypeInfo().GetField(Enum.GetName( type, scope ) ).GetCustomAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>()?.Name)??"";

                    DriveSite.cache.Add( scope, name );
                }
                return name;
            }
        }
    }

    public class SymbolToken : Exception
    {
        public SymbolToken() : base() { }
    }
}
