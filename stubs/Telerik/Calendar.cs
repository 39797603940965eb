// Stand-in for Telerik UI for Xamarin.Android's RadCalendarView (Com.Telerik.Widget.Calendar): a month
// calendar that keeps its styling and selection; setting SelectedDates (as a tap on a day does) tells
// the selection listener. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Widget;
using Com.Telerik.Widget.Calendar.Decorations;

namespace Com.Telerik.Widget.Calendar
{
    /// <summary>
    /// How the calendar scrolls.
    /// </summary>
    public enum ScrollMode
    {
        Plain,
        Sticky,
        Overlap
    }

    /// <summary>
    /// What the calendar shows.
    /// </summary>
    public enum CalendarDisplayMode
    {
        Month,
        Week,
        Year
    }

    /// <summary>
    /// How many days can be selected.
    /// </summary>
    public enum CalendarSelectionMode
    {
        None,
        Single,
        Multiple,
        Range
    }

    /// <summary>
    /// Text positions, colours and sizes of the calendar cells.
    /// </summary>
    public class CalendarAdapter : Java.Lang.Object
    {
        public int DateTextPosition { get; set; }
        public int DayNameTextPosition { get; set; }
        public int TitleTextColor { get; set; }
        public float TitleTextSize { get; set; }
        public float DateTextSize { get; set; }
    }

    /// <summary>
    /// The grid lines between cells.
    /// </summary>
    public class GridLinesLayer : Java.Lang.Object
    {
        public int Color { get; set; }
    }

    /// <summary>
    /// Which day cells a style applies to.
    /// </summary>
    public class CalendarDayCellFilter : Java.Lang.Object
    {
        public Java.Lang.Boolean IsToday { get; set; }
        public Java.Lang.Boolean IsSelected { get; set; }
    }

    /// <summary>
    /// Colours of the day cells its filter picks.
    /// </summary>
    public class CalendarDayCellStyle : Java.Lang.Object
    {
        public CalendarDayCellFilter Filter { get; set; }
        public Java.Lang.Integer BorderColor { get; set; }
        public Java.Lang.Integer BackgroundColor { get; set; }
        public Java.Lang.Integer TextColor { get; set; }
    }

    /// <summary>
    /// A month calendar; dates are milliseconds since 1970 (java.util time).
    /// </summary>
    public class RadCalendarView : FrameLayout
    {
        private IList<Java.Lang.Long> selectedDates = new List<Java.Lang.Long>();

        public RadCalendarView(Context context) : base(context)
        {
        }

        public RadCalendarView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CalendarAdapter Adapter { get; } = new CalendarAdapter();
        public GridLinesLayer GridLinesLayer { get; } = new GridLinesLayer();
        public IList<CalendarDayCellStyle> DayCellStyles { get; } = new List<CalendarDayCellStyle>();
        public bool HorizontalScroll { get; set; }
        public ScrollMode ScrollMode { get; set; }
        public CalendarDisplayMode DisplayMode { get; set; }
        public CalendarSelectionMode SelectionMode { get; set; }
        public CellDecorator CellDecorator { get; set; }
        public IOnSelectedDatesChangedListener OnSelectedDatesChangedListener { get; set; }

        /// <summary>
        /// The first day of the month shown.
        /// </summary>
        public long DisplayDate { get; set; } = DateTimeOffset.Now.ToUnixTimeMilliseconds();

        /// <summary>
        /// The selected days; a new selection tells the listener.
        /// </summary>
        public IList<Java.Lang.Long> SelectedDates
        {
            get => selectedDates;
            set
            {
                var old = selectedDates;
                selectedDates = value?.ToList() ?? new List<Java.Lang.Long>();
                OnSelectedDatesChangedListener?.OnSelectedDatesChanged(new SelectionContext(old, selectedDates));
            }
        }

        public void AddDayCellStyle(CalendarDayCellStyle style) => DayCellStyles.Add(style);

        public void AnimateToNext() => DisplayDate = AddMonths(DisplayDate, 1);

        public void AnimateToPrevious() => DisplayDate = AddMonths(DisplayDate, -1);

        private static long AddMonths(long millis, int months) =>
            new DateTimeOffset(DateTimeOffset.FromUnixTimeMilliseconds(millis).LocalDateTime.AddMonths(months)).ToUnixTimeMilliseconds();

        /// <summary>
        /// Told when the selected days change.
        /// </summary>
        public interface IOnSelectedDatesChangedListener : Android.Runtime.IJavaObject
        {
            void OnSelectedDatesChanged(SelectionContext context);
        }

        /// <summary>
        /// The selection before and after a change.
        /// </summary>
        public class SelectionContext : Java.Lang.Object
        {
            private readonly IList<Java.Lang.Long> oldSelection;
            private readonly IList<Java.Lang.Long> newSelection;

            internal SelectionContext(IList<Java.Lang.Long> oldSelection, IList<Java.Lang.Long> newSelection)
            {
                this.oldSelection = oldSelection;
                this.newSelection = newSelection;
            }

            public IList<Java.Lang.Long> OldSelection() => oldSelection;

            public IList<Java.Lang.Long> NewSelection() => newSelection;
        }
    }
}

namespace Com.Telerik.Widget.Calendar.Decorations
{
    /// <summary>
    /// Marks cells of a calendar.
    /// </summary>
    public abstract class CellDecorator : Java.Lang.Object
    {
        protected CellDecorator(RadCalendarView owner)
        {
            Owner = owner;
        }

        public RadCalendarView Owner { get; }
        public int Color { get; set; }
        public float StrokeWidth { get; set; }
        public bool Stroked { get; set; }
    }

    /// <summary>
    /// Marks a cell with a circle.
    /// </summary>
    public class CircularCellDecorator : CellDecorator
    {
        public CircularCellDecorator(RadCalendarView owner) : base(owner)
        {
        }
    }
}
