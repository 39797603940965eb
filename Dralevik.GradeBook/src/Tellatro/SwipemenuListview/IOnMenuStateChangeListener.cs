/*
 * Notified with the row position when a swipe menu opens or closes.
 */
namespace Tellatro.SwipemenuListview
{
	public interface IOnMenuStateChangeListener
	{
		void OnMenuOpen(int position);
		void OnMenuClose(int position);
	}
}
