/*
 * Callbacks the add-column screen receives: category list, new-column result, edit result, current
 * marking period and two error paths.
 */
using Dralevik.GradeBook.Entity.GradeBook;

namespace Dralevik.GradeBook.Droid.AddColumn
{
    interface IAddColumnView
    {
        void GetCategoryList(AssignmentCategoryResponse response);
        void AddColumnResponse(NewAssignmentResponse response);
        void OnErrorLoadingAddColumns(string errorMsg);
        void OnErrorUpdatingColumn();
        void EditColumnResponse(bool isColumnUpdated);
        void GetCurrentMP(string Mp);
    }
}
