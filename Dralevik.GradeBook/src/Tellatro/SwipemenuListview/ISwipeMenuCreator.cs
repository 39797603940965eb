/*
 * Fills a SwipeMenu; the alias pins the name to this namespace's type.
 */
using SwipeMenu = Tellatro.SwipemenuListview.SwipeMenu;

namespace Tellatro.SwipemenuListview
{
	public interface ISwipeMenuCreator
	{
		void Create(SwipeMenu menu);
	}
}
