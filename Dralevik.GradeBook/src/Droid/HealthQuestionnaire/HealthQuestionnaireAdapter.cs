/*
 * Drives an expandable list whose groups are questionnaire sections and whose children are yes/no
 * questions, all read from the HQSection list passed in. Each question row shows its stored answer
 * as a checked radio button. Once qustions.IsValidated is set, a row whose answer is an empty
 * string is highlighted. A spacer appears under the very last row. Choosing Yes or No writes the
 * answer into the section item and into actualData at the same group and child index, then redraws
 * the list. Group views expand their own group each time they are drawn and show the header block
 * only above the first section.
 */
using System;
using Java.Lang;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using Android.Graphics;
using Android.Text.Method;
using Android.Text;
using Android.Support.V4.Content;
using Dralevik.GradeBook.Entity.Account;

namespace Dralevik.GradeBook.Droid.HealthQuestionnaire
{
    class HealthQuestionnaireAdapter : BaseExpandableListAdapter
    {
        /// <summary>
        /// Group source; each section's Questionnaires list supplies that group's children, in
        /// order.
        /// </summary>
        private List<HQSection> data;
        private Activity _activity;
        /// <summary>
        /// Only IsValidated is read here; it switches on the highlighting of unanswered rows.
        /// </summary>
        private HealthQues qustions;
        /// <summary>
        /// Receives the same answers as data; its first Questionnaire must list sections and
        /// questions in the same index order as data, because writes use groupPosition and
        /// childPosition directly.
        /// </summary>
        private HealthQuesResponse actualData;
      
        public HealthQuestionnaireAdapter(Activity activity, List<HQSection> listDataChild, HealthQues _qustions, HealthQuesResponse _actualData)
        {
            this._activity = activity; 
            this.data = listDataChild;
            this.qustions = _qustions;
            this.actualData = _actualData;
        }

        public override int GroupCount
        {
            get
            {
                return this.data.Count;
            }
        }

        /// <summary>
        /// Ids are plain positions (see GetGroupId and GetChildId), so they cannot stay stable when
        /// items move.
        /// </summary>
        public override bool HasStableIds
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the question title as the child object, converted from a .NET string to a Java
        /// object.
        /// </summary>
        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return (Java.Lang.Object)this.data[groupPosition].Questionnaires[childPosition].Title;
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // The id is the child's index within its group, so different groups reuse the same
            // ids.
            return childPosition;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return this.data[groupPosition].Questionnaires.Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            Questionnaire itemResult;
            
            // A new row is inflated on every call instead of reusing convertView, so the
            // CheckedChange handler added below belongs to this fresh RadioGroup only.
            convertView = _activity.LayoutInflater.Inflate(Resource.Layout.list_item, null);
            try
            {
                // GetChildId returns childPosition, so cPos equals childPosition.
                int cPos = (int)this.GetChildId(groupPosition, childPosition);
                itemResult = this.data[groupPosition].Questionnaires[cPos];

                TextView questionTV = convertView.FindViewById<TextView>(Resource.Id.questionTextView);
                RadioGroup yesNoAnswerRG = convertView.FindViewById<RadioGroup>(Resource.Id.yesNoAnswerRadioGroup);
                TextView validationMessageTV = convertView.FindViewById<TextView>(Resource.Id.validationMessageTextView);
                LinearLayout questionLL = convertView.FindViewById<LinearLayout>(Resource.Id.questionLinearLayout);
                TextView emptySpaceTV = convertView.FindViewById<TextView>(Resource.Id.emptySpaceTextView);

                questionTV.Text = itemResult.Title;
                yesNoAnswerRG.Tag = itemResult.ID;

                // "Y" checks Yes and "N" checks No; any other value, including null, clears the
                // group. These calls run before the handler is attached, so restoring the state
                // writes nothing back.
                if (itemResult.Answer == "Y")
                {
                    yesNoAnswerRG.Check(Resource.Id.yesRadioButton);
                }
                else if (itemResult.Answer == "N")
                {
                    yesNoAnswerRG.Check(Resource.Id.noRadioButton);
                }
                else
                {
                    yesNoAnswerRG.ClearCheck();
                }
                // Only an empty-string answer counts as unanswered for the highlight, and only
                // after validation has been switched on.
                if (qustions.IsValidated && itemResult.Answer == "")
                {
                    validationMessageTV.Visibility = ViewStates.Visible;
                    questionLL.SetBackgroundColor(new Color(ContextCompat.GetColor(this._activity, (Resource.Color.validationColor))));
                }
                else
                {
                    validationMessageTV.Visibility = ViewStates.Gone;
                    questionLL.SetBackgroundColor(new Color(ContextCompat.GetColor(this._activity, (Resource.Color.white))));
                }
                // The spacer shows only for the last child of the last group: with 3 sections, the
                // last holding 4 questions, that is groupPosition 2 and childPosition 3.
                if (data.Count == groupPosition + 1 && data[groupPosition].Questionnaires.Count == childPosition + 1)
                {
                    emptySpaceTV.Visibility = ViewStates.Visible;
                }
                else
                {
                    emptySpaceTV.Visibility = ViewStates.Gone;
                }

               

                // Yes stores "Y" with IsPositive true, and No stores "N" with IsPositive false;
                // either choice also sets IsSelected on the matching actualData question. Any
                // other id leaves the data unchanged.
                yesNoAnswerRG.CheckedChange += (s, e) =>
                {
                    switch (e.CheckedId)
                    {
                        case Resource.Id.noRadioButton:
                            itemResult.Answer = "N";
                            itemResult.IsPositive = false;
                            actualData.Questionnaire[0].Sections[groupPosition].Questions[childPosition].IsSelected = false;
                            break;
                        case Resource.Id.yesRadioButton:
                            itemResult.Answer = "Y";
                            itemResult.IsPositive = true;
                            actualData.Questionnaire[0].Sections[groupPosition].Questions[childPosition].IsSelected = true;
                            break;                                    
                    }
                    // Redrawing rebuilds the rows, so the validation highlight of the answered row
                    // updates.
                    this.NotifyDataSetChanged();
                };
            
            }
            catch (System.Exception e)
            {

                // Errors are logged and the row is still returned, possibly only partly filled.
                UIHelper.LogException(e,_activity);
            }

            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return (Java.Lang.Object)this.data[groupPosition].Title;
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {

            try
            {
                ExpandableListView mExpandableListView = (ExpandableListView)parent;
                // Expanding the group on every draw keeps each section open; the user cannot
                // collapse one.
                mExpandableListView.ExpandGroup(groupPosition);
                convertView = _activity.LayoutInflater.Inflate(Resource.Layout.group_item, null);

                LinearLayout groupLinearLayout = (LinearLayout)convertView.FindViewById(Resource.Id.parentLinearLayout);
                TextView modelListTextView = (TextView)convertView.FindViewById(Resource.Id.titleTextView);
                TextView modelDescriptionTextView = (TextView)convertView.FindViewById(Resource.Id.questionTextView);
                modelListTextView.Text = data[groupPosition].Title;
                // parentLinearLayout acts as a header shown above the first section only.
                if (groupPosition == 0)
                {
                    groupLinearLayout.Visibility = ViewStates.Visible;
                   
                }
                else
                {
                    groupLinearLayout.Visibility = ViewStates.Gone;
                }

                
                // A null, empty or whitespace description hides the text view. Because the view is
                // freshly inflated, the other branch needs no reset to Visible.
                if (string.IsNullOrEmpty(data[groupPosition].Description) || string.IsNullOrWhiteSpace(data[groupPosition].Description))
                {
                    modelDescriptionTextView.Visibility = ViewStates.Gone;
                }
                else
                {
                    modelDescriptionTextView.Text = data[groupPosition].Description;
                }
               

            }

            catch (System.Exception e)
            {
                UIHelper.LogException(e,_activity);
            }

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }
        /// <summary>
        /// Generic holder that carries any .NET value through Obj where a Java.Lang.Object is
        /// required.
        /// </summary>
        public class JavaObjectWrapper<T> : Java.Lang.Object
        {
            public T Obj
            {
                get;
                set;
            }
        }
    }
}
