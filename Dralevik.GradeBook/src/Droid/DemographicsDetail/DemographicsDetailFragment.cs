/*
 * Shows one student's contact details as tabs, one tab for each relation. The student id comes
 * from the fragment arguments. The JSON payload is read from a static field on
 * DemographicsFragment and deserialized, and the matching student is picked from it. LoadDetails
 * fills the name and photo banner in the host activity. It also reorders that student's contact
 * list in place, and the pager adapter shares that list, so the tabs follow the new order. On each
 * tab change, a broadcast tells the host whether the contact on that tab is the primary one.
 */
using Newtonsoft.Json;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Dralevik.GradeBook.Droid.Common.Presenter;
using Dralevik.GradeBook.Droid.Util;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Common;
using Dralevik.GradeBook.Entity.Demographics;
using Dralevik.GradeBook.Entity.GradeBook;
using Dralevik.GradeBook.Utility.Contracts;
using Dralevik.GradeBook.Utility.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace Dralevik.GradeBook.Droid.DemographicsDetail
{
    /// <summary>
    /// The fragment is its own page-change listener, so every tab switch runs OnPageSelected.
    /// </summary>
    public class DemographicsDetailFragment : Android.Support.V4.App.Fragment, ViewPager.IOnPageChangeListener
    {
        #region Private Variables
        private ViewPager mDemoViewPager;

        /// <summary>
        /// Taken from the arguments and used only to find the student in the shared payload.
        /// </summary>
        private int studentId;


        private DemoViewAdapter mDemoViewAdapter;

        private List<StudentContacts> demographicsDetailData;

        /// <summary>
        /// LoadDetails reorders this object's contact list in place, and the adapter and
        /// OnPageSelected both index into that reordered list.
        /// </summary>
        public StudentContacts selectedStudentDetail;

        private string responseData;
        #endregion

        #region Control Variables

        TextView sName;
        ImageView img_Student_DemoDetail;

        #endregion

        #region Private Methods and Events

        private Android.Views.View view;
        private TabLayout tabLayout;
        /// <summary>
        /// Holds the instance most recently built by NewInstance.
        /// </summary>
        static DemographicsDetailFragment fragment;
        private Android.Widget.RelativeLayout rl_HeadingUserData;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public DemographicsDetailFragment() { }

        /// <summary>
        /// The id is stored under "demographicsPosition", the same key OnCreateView reads, so a
        /// fragment rebuilt from its arguments keeps its student.
        /// </summary>
        internal static DemographicsDetailFragment NewInstance(int studentId)
        {
            fragment = new DemographicsDetailFragment();
            Bundle bundle = new Bundle();
            bundle.PutInt("demographicsPosition", studentId);
            fragment.Arguments = bundle;
            return fragment;
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                view = inflater.Inflate(Resource.Layout.fragment_demographics_detail, container, false);
                rl_HeadingUserData = view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.rl_HeadingUserData);
                studentId = Arguments.GetInt("demographicsPosition");

                // The JSON body is read from a static field on DemographicsFragment, so that
                // fragment must have filled it before this view is created.
                responseData = DemographicsFragment.demographicsDetailsData;

                StudentContactDetailsResponse studentContactDetailsResponse = JsonConvert.DeserializeObject<StudentContactDetailsResponse>(responseData);

                demographicsDetailData = studentContactDetailsResponse.StudentContacts;

                mDemoViewPager = view.FindViewById<ViewPager>(Resource.Id.demographicsDetailPager);

                // Sorting by first name changes only the local list. The student is then looked up
                // by id.
                demographicsDetailData = demographicsDetailData.OrderBy(s => s.FirstName).ToList();
                // The name banner and the tab strip belong to the host activity's layout, not to
                // this fragment's view.
                sName = (Activity).FindViewById<TextView>(Resource.Id.tv_UserName);

                selectedStudentDetail = demographicsDetailData.FirstOrDefault(x => x.StudentID == studentId);

                // The adapter gets the same student object, so the reordering done by LoadDetails
                // just after this is what the tabs show.
                mDemoViewAdapter = new DemoViewAdapter(ChildFragmentManager, view, selectedStudentDetail);
                mDemoViewPager.Adapter = mDemoViewAdapter;
                // Keeps one page on each side of the current page alive.
                mDemoViewPager.OffscreenPageLimit = 1;
                LoadDetails(selectedStudentDetail);

                tabLayout = Activity.FindViewById<TabLayout>(Resource.Id.tabs);
                tabLayout.SetupWithViewPager(mDemoViewPager);

                mDemoViewPager.SetOnPageChangeListener(this);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }

            return view;
        }

        /// <summary>
        /// Sets the banner photo and name, then reorders the contacts. The student's own entry
        /// becomes tab 0 and is renamed "Demographics", with its Address field first. The primary
        /// contact gets a "*" and moves to tab 1. Example: Mother, Father (primary), Student
        /// becomes Demographics, Father*, Mother.
        /// </summary>
        public void LoadDetails(StudentContacts selectedStudentDetail)
        {
            try
            {
                this.selectedStudentDetail = selectedStudentDetail;
                img_Student_DemoDetail = (Activity).FindViewById<ImageView>(Resource.Id.img_Student_DemoDetail);
                // If the photo is missing or empty, the blank-user drawable is shown instead.
                if (selectedStudentDetail.Photo != null && selectedStudentDetail.Photo.Length > 0 && selectedStudentDetail.Photo.ToString() != "" && selectedStudentDetail.Photo.ToString() != " ")
                {
                    try
                    {
                        byte[] buffer_img = selectedStudentDetail.Photo;
                        Bitmap bitmap = BitmapFactory.DecodeByteArray(buffer_img, 0, buffer_img.Length);
                        img_Student_DemoDetail.SetImageBitmap(bitmap);
                    }
                    catch (Exception ex)
                    {
                        UIHelper.LogException(ex, Activity);
                    }
                }
                else
                {
                    img_Student_DemoDetail.SetImageResource(Resource.Drawable.blank_user);
                }

                sName.Text = selectedStudentDetail.FirstName + " " + selectedStudentDetail.LastName;

                //----------------------------------rearrange demographics list start---------------------------------

                int index = selectedStudentDetail.RelationContactDetails.FindIndex(x => Regex.Replace(x.Relation.ToLower().Trim(), "[^A-Za-z0-9]", "").Contains("Student".ToLower()));
                // The lookup above lowercases and trims each relation, strips non-alphanumerics,
                // and looks for "student", so "Student" and " Self-Student " both match. The first
                // match is renamed, and that name becomes its tab title.
                selectedStudentDetail.RelationContactDetails[index].Relation = "Demographics";

                // Address moves to the top of the field list. It stays put when it is already at
                // index 0, and when it is absent (FindIndex gives -1).
                int addressIndex = selectedStudentDetail.RelationContactDetails[index].RelationsDemographicDetails.FindIndex(x => x.FieldName == "Address");
                if (selectedStudentDetail.RelationContactDetails[index].RelationsDemographicDetails.Any(x => x.FieldName == "Address") && addressIndex > 0)
                {
                    var item = selectedStudentDetail.RelationContactDetails[index].RelationsDemographicDetails[addressIndex];
                    selectedStudentDetail.RelationContactDetails[index].RelationsDemographicDetails.RemoveAt(addressIndex);
                    selectedStudentDetail.RelationContactDetails[index].RelationsDemographicDetails.Insert(0, item);
                }
                // With only one contact, nothing is reordered and no primary marker is added.
                if (selectedStudentDetail.RelationContactDetails.Count > 1)
                {
                    // Moves the student entry to the front so it becomes the first tab.
                    if (index > 0)
                    {
                        var item = selectedStudentDetail.RelationContactDetails[index];
                        selectedStudentDetail.RelationContactDetails.RemoveAt(index);
                        selectedStudentDetail.RelationContactDetails.Insert(0, item);
                    }

                    bool containsPrimaryContact = selectedStudentDetail.RelationContactDetails.Any(x => x.PrimaryContact);
                    int primaryIndex = selectedStudentDetail.RelationContactDetails.FindIndex(x => x.PrimaryContact);
                    if (containsPrimaryContact)
                    {
                        // The "*" is added to the relation text, which GetPageTitleFormatted also
                        // uses as the tab title.
                        selectedStudentDetail.RelationContactDetails[primaryIndex].Relation = selectedStudentDetail.RelationContactDetails[primaryIndex].Relation + "*";
                        // Index 1 is the slot right after the student entry. Example:
                        // Demographics, A, B, P (primary at 3) becomes Demographics, P*, A, B.
                        if (primaryIndex != 1)
                        {
                            var primaryItem = selectedStudentDetail.RelationContactDetails[primaryIndex];
                            selectedStudentDetail.RelationContactDetails.RemoveAt(primaryIndex);
                            selectedStudentDetail.RelationContactDetails.Insert(1, primaryItem);
                        }
                    }
                }

                //----------------------------------rearrange demographics list end---------------------------------
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Swaps in a new adapter for another student, scrolls back to the first tab and sets the
        /// banner for it. A null argument is ignored.
        /// </summary>
        public void ResetViewPager(StudentContacts selectedStudentDetail)
        {
            try
            {
                if (selectedStudentDetail != null)
                {
                    mDemoViewAdapter = new DemoViewAdapter(ChildFragmentManager, view, selectedStudentDetail);
                    mDemoViewPager.Adapter = mDemoViewAdapter;
                    mDemoViewAdapter.NotifyDataSetChanged();
                    mDemoViewPager.SetCurrentItem(0, true);
                    // Called directly because the pager may already be on page 0, in which case
                    // the selection change may not be reported and the broadcast would not go out.
                    OnPageSelected(0);
                }
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }
        #endregion

        #region Interface Methods

        public void OnErrorLoadingAllGradeBooks()
        {
        }

        #endregion
        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        /// <summary>
        /// Broadcasts "UpdateSnackBar" with the selected contact's PrimaryContact flag under "key".
        /// The position equals the index in the reordered contact list, because the adapter's count
        /// and titles come from that list.
        /// </summary>
        public void OnPageSelected(int position)
        {
            try
            {
                Intent intent = new Intent();
                intent.SetAction("UpdateSnackBar");
                intent.PutExtra("key", selectedStudentDetail.RelationContactDetails[position].PrimaryContact);
                Activity.SendBroadcast(intent);
            }
            catch (Exception ex)
            {
                UIHelper.LogException(ex, Activity);
            }
        }

        /// <summary>
        /// Makes one tab for each contact of a single student. Each page gets its field list as a
        /// JSON string in its arguments, so a page rebuilt by the state adapter still has its data.
        /// </summary>
        public class DemoViewAdapter : FragmentStatePagerAdapter
        {
            StudentContacts responseDataModel;
            string response;
            View rootView;
            List<Android.Support.V4.App.Fragment> mCardsFragments { get; set; }
            internal DemoViewAdapter(Android.Support.V4.App.FragmentManager fm, View view, StudentContacts data) : base(fm)
            {
                try
                {
                    responseDataModel = data;
                    rootView = view;
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// The number of tabs equals the number of contacts of the student passed in.
            /// </summary>
            public override int Count => responseDataModel.RelationContactDetails.Count;

            public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
            {

                // Titles are the relation strings, including the "Demographics" rename and the "*"
                // marker from LoadDetails.
                return new Java.Lang.String(responseDataModel.RelationContactDetails[position].Relation);
            }

            public override Android.Support.V4.App.Fragment GetItem(int position)
            {
                // The page receives a JSON copy of this contact's fields plus its position. It has
                // no reference back to the student object.
                response = JsonConvert.SerializeObject(responseDataModel.RelationContactDetails[position].RelationsDemographicDetails);
                return DemographicsViewPagerFragment.NewInstance(response, position);
            }
        }
    }

}
