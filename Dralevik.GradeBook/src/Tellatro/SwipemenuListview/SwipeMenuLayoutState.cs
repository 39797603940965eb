/*
 * Two menu states, Close at zero and Open at one.
 */
namespace Tellatro.SwipemenuListview
{
	public enum SwipeMenuLayoutState
	{
		Close,
		Open
	}
}
