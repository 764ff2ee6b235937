/*
 * Pairs an action string with a toggle flag and gives the pair value equality: two instances are
 * equal when both Action and Toggle match.
 */
namespace Joystix_Pro.Containers
{
	using System;

	public class ActionAndToggle
	{
		public String Action { get; set; }
		public Boolean Toggle { get; set; }

		public override Boolean Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			if (obj.GetType() != typeof(ActionAndToggle))
			{
				return false;
			}

			return Equals((ActionAndToggle)obj);
		}

		public Boolean Equals(ActionAndToggle other)
		{
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return Object.Equals(other.Action, Action) && other.Toggle.Equals(Toggle);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// A null Action hashes as 0, and unchecked lets the multiply by 397 wrap around
				// instead of throwing.
				return ((Action != null ? Action.GetHashCode() : 0) * 397) ^ Toggle.GetHashCode();
			}
		}
	}

}
