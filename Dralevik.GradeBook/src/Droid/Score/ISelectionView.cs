/*
 * Receives the annotation or special-score options for an expandable single-selection list, a load
 * error, the picked item and the group to expand.
 */
using System.Collections.Generic;

namespace Dralevik.GradeBook.Droid.Score
{
    interface ISelectionView
    {
        void LoadAnnotations(List<SingleSelectionExpandableListModel> listValue);
        void LoadSpecialScores(List<SingleSelectionExpandableListModel> listValue);
        void OnErrorLoadingList();
        void OnSelection(SingleSelectionExpandableListModel selectedScore);
        void onExpand(int position);
    }
}
