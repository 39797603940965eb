using Android.Content;
using Android.Graphics.Drawables;

namespace Tellatro.SwipemenuListview
{
	/// <summary>
	/// One button of a swipe menu. TitleColor and TitleSize are plain numbers, as the creator sets them.
	/// </summary>
	public class SwipeMenuItem
	{
		private readonly Context context;

		public SwipeMenuItem(Context context)
		{
			this.context = context;
		}

		public Drawable Background { get; set; }
		public int Width { get; set; }
		public string Title { get; set; }
		public int TitleColor { get; set; }
		public int TitleSize { get; set; }
	}
}
