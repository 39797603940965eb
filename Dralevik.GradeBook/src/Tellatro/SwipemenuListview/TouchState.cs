/*
 * Three touch states, None at zero, then X and Y.
 */
namespace Tellatro.SwipemenuListview
{
	public enum TouchState
	{
		None,
		X,
		Y
	}
}
