using System.Collections.Generic;

namespace Tellatro.SwipemenuListview
{
	/// <summary>
	/// The items of one row's swipe menu, in the order they were added.
	/// </summary>
	public class SwipeMenu
	{
		public List<SwipeMenuItem> MenuItems { get; } = new List<SwipeMenuItem>();

		public void AddMenuItem(SwipeMenuItem item)
		{
			MenuItems.Add(item);
		}
	}
}
