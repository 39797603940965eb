/*
 * Notified with the row position when a swipe starts and ends.
 */
namespace Tellatro.SwipemenuListview
{
	public interface IOnSwipeListener
	{
		void OnSwipeStart(int position);
		void OnSwipeEnd(int position);
	}
}
