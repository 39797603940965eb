/*
 * Column-info screen callbacks: an info tap, showing column data, refreshing the lock display.
 */
using Dralevik.GradeBook.Entity.GradeBook;

namespace Dralevik.GradeBook.Droid.ColumnInfo
{
    interface IColumnInfoView
    {
        void OnInfoClick();
        void ShowColumnsInfo(AllColumnDetailsResponse response);
        void UpdateEditableLockUI();

    }
}
