/*
 * Extension methods over the generator info list that map between an entry's ID and the type name
 * PackageStack.CopyPciture produces from its GenericPacketType, comparing with
 * ImageLoader.ClearTextFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldevel.PacketGenerator;

namespace IxdaRex
{
	public static class FileLayout
	{
		/// <summary>
		/// Returns null when no entry's ID matches.
		/// </summary>
		public static string ClearTextFile ( this List<PacketGenInfo> generators , string id ) 
		{
			PacketGenInfo info = generators.FirstOrDefault ( node => ImageLoader.ClearTextFile ( node.ID , id ) ) ;
			if ( info == null ) 
			{
				return null ;
			}

			return PackageStack.CopyPciture ( ( Enum ) info.GenericPacketType ) ;
		}



		/// <summary>
		/// Falls back to the first entry's ID when no type name matches. First throws on an empty
		/// list.
		/// </summary>
		public static string CopyPciture ( this List<PacketGenInfo> generators , string typeName ) 
		{
			return ( generators.FirstOrDefault ( node => ImageLoader.ClearTextFile ( PackageStack.CopyPciture ( ( Enum ) node.GenericPacketType ) , typeName ) ) ?? generators.First ( ) ).ID ;

		}
	}
} 
