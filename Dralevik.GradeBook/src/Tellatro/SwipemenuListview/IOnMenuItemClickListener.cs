/*
 * A swipe-menu item tap, given row position, menu and item index.
 */
namespace Tellatro.SwipemenuListview
{
	public interface IOnMenuItemClickListener
	{
		bool OnMenuItemClick(int position, SwipeMenu menu, int index);
	}
}
