using System;
using Android.App;
using Android.OS;
using Dralevik.GradeBook.Entity.GradeBook;
using Newtonsoft.Json;

namespace Dralevik.GradeBook.Droid.ColumnInfo
{
    /// <summary>
    /// Fetches the columns of the opened column's section and marking period, then pages through
    /// them in ColumnInfoViewPagerFragment, opening on "column_name". The title is the gradebook
    /// name, which the pages read back.
    /// </summary>
    [Activity(Label = "", Theme = "@style/DialogTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ColumnInfoActivity : FragmentHostActivity, IColumnInfoView
    {
        ColumnInfoPresenter presenter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            presenter = new ColumnInfoPresenter(this);
            base.OnCreate(savedInstanceState);
            Title = Intent.GetStringExtra("gradebook_title");
        }

        protected override void ShowContent()
        {
            OnInfoClick();
        }

        /// <summary>
        /// Loads the columns; ShowColumnsInfo receives them.
        /// </summary>
        public void OnInfoClick()
        {
            presenter.GetColumnsInfo(this, Intent.GetIntExtra("assignment_id", 0), Intent.GetIntExtra("section_id", 0));
        }

        /// <summary>
        /// Shows a pager over the response, with the extras it reads.
        /// </summary>
        public void ShowColumnsInfo(AllColumnDetailsResponse response)
        {
            try
            {
                string json = JsonConvert.SerializeObject(response);
                int sectionId = Intent.GetIntExtra("section_id", 0);
                Bundle arguments = new Bundle();
                arguments.PutInt("section_id", sectionId);
                arguments.PutString("activity_name", Intent.GetStringExtra("activity_name"));
                arguments.PutString("column_weight", Intent.GetStringExtra("column_weight"));
                arguments.PutString("MPname", Intent.GetStringExtra("MPname"));
                arguments.PutString("MPid", Intent.GetStringExtra("MPid"));
                arguments.PutString("column_name", Intent.GetStringExtra("column_name"));
                arguments.PutString("response", json);
                ColumnInfoViewPagerFragment fragment = ColumnInfoViewPagerFragment.NewInstance(0, json, sectionId);
                fragment.Arguments = arguments;
                ShowFragment(fragment);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, this);
            }
        }

        /// <summary>
        /// Pages are rebuilt from the response they were given, so a changed lock is shown by
        /// loading the columns again.
        /// </summary>
        public void UpdateEditableLockUI()
        {
            OnInfoClick();
        }
    }
}
