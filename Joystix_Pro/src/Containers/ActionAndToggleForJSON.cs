/*
 * Holds the same Action and Toggle pair as ActionAndToggle, but with reference equality.
 */
namespace Joystix_Pro.Containers
{
	using System;

	public class ActionAndToggleForJSON
	{
		public String Action { get; set; }
		public Boolean Toggle { get; set; }
	}

}
