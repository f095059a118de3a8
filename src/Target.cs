using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks.Dataflow;

using JetBrains.Annotations;

namespace IxdaRex
{
	// Public Members

	/// <summary>
	/// Represents a single active ping target
	/// </summary>
	public class Target
	{
		// Private Members

		private string name;
		private string description;
		private bool visible = true;

		/// <summary>
		/// Called when <see cref="Visible"/> changes
		/// </summary>
		public event Action<Target> VisibilityChanged;

		// Public Members

		/// <summary>
		/// Creates a new ping target
		/// </summary>
		/// <param name="name">The target name</param>
		/// <param name="description">The target description</param>
		public Target([NotNull] string name, [NotNull] string description)
		{
			// The setters are private and do no null check, so these assignments are the only way
			// a name or description is set.
			Name = name;
			Description = description;
		}

		/// <summary>
		/// The target name
		/// </summary>
		public string Name { [NotNull] get => name; private set => name = value; }

		/// <summary>
		/// The target description
		/// </summary>
		public string Description { [NotNull] get => description; private set => description = value; }

		/// <summary>
		/// Whether to show this target
		/// </summary>
		public bool Visible
		{
			get => visible;
			set
			{
				if (visible != value)
				{
					visible = value;
					// Raised only on an actual change, so assigning the current value again never
					// notifies subscribers.
					VisibilityChanged?.Invoke(this);
				}
			}
		}
	}
}
