using Android.Content;
using Android.Widget;
using Newtonsoft.Json;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Utility.Factory;
using Dralevik.GradeBook.Utility.Util;

namespace Dralevik.GradeBook.Droid.ColumnInfo
{
    /// <summary>
    /// Holds the view for column-info actions; the type strings are not used in the code shown
    /// here.
    /// </summary>
    class ColumnInfoPresenter : IColumnInfoPresenter
    {
        IColumnInfoView iView;
        string TYPE_LOCK = "lock", TYPE_PUBLIC = "public";

        public ColumnInfoPresenter(IColumnInfoView view)
        {
            this.iView = view;
        }
    }
}
