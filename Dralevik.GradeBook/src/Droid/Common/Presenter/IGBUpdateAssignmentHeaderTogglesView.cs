namespace Dralevik.GradeBook.Droid.Common.Presenter
{
    interface IGBUpdateAssignmentHeaderTogglesView
    {
        /// <summary>
        /// isPublic is the column's new public state.
        /// </summary>
        void MakeColumnPrivate(bool isPublic);

        void LockColumn(bool value);
    }
}
