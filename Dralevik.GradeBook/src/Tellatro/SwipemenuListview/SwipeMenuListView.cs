using Android.Content;
using Android.Util;
using Android.Widget;

namespace Tellatro.SwipemenuListview
{
	/// <summary>
	/// A list whose rows open a menu of buttons when swiped. Nothing is drawn: a host opens a row's
	/// menu with OpenMenu and presses one of its buttons with ClickMenuItem.
	/// </summary>
	public class SwipeMenuListView : ListView
	{
		private SwipeMenu openMenu;
		private int openPosition;

		public SwipeMenuListView(Context context) : base(context)
		{
		}

		public SwipeMenuListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public ISwipeMenuCreator MenuCreator { get; set; }
		public IOnMenuItemClickListener MenuItemClickListener { get; set; }

		/// <summary>
		/// Swipes the row at position open: MenuCreator fills a new menu for it, which stays open
		/// until one of its items is pressed.
		/// </summary>
		public SwipeMenu OpenMenu(int position)
		{
			openMenu = new SwipeMenu();
			MenuCreator.Create(openMenu);
			openPosition = position;
			return openMenu;
		}

		/// <summary>
		/// Presses the item at index of the open menu. The menu closes unless the listener returns
		/// true; false when no menu is open.
		/// </summary>
		public bool ClickMenuItem(int index)
		{
			if (openMenu == null)
			{
				return false;
			}
			bool keepOpen = MenuItemClickListener != null && MenuItemClickListener.OnMenuItemClick(openPosition, openMenu, index);
			if (!keepOpen)
			{
				openMenu = null;
			}
			return keepOpen;
		}
	}
}
