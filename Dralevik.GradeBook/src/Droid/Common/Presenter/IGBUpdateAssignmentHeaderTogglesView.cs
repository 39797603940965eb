namespace Dralevik.GradeBook.Droid.Common.Presenter
{
    interface IGBUpdateAssignmentHeaderTogglesView
    {
        /// <summary>
        /// true makes the column private.
        /// </summary>
        void MakeColumnPrivate(bool value);

        void LockColumn(bool value);
    }
}
