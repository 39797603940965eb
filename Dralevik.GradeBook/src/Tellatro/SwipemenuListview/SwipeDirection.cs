/*
 * Two swipe directions with opposite signs: Left is 1, Right is -1.
 */
namespace Tellatro.SwipemenuListview
{
	public enum SwipeDirection
	{
		Left = 1,
		Right = -1
	}
}
