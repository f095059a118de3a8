/*
 * Extends ConfigConverter with ClearActivator, which asynchronously yields a TDialogueCollection,
 * a DialogCollection subtype, from a RegistryLayout.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;

using Newtonsoft.Json;

namespace IxdaRex
{
	public interface StoreContext<TDialogueCollection> : ConfigConverter where TDialogueCollection : DialogCollection
	{
		Task<TDialogueCollection> ClearActivator(RegistryLayout entry);
	}
}
