/*
 * Three AdvancedCargo kinds backed by int, with Default as zero.
 */
namespace Seldevel.Controller
{
	using System;

	public enum AdvancedCargo : int
	{
		Default,
		String,
		File
	}
}
