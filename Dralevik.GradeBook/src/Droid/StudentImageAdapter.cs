/*
 * Shows student contacts in a RecyclerView, one row per student with a photo, a name, and call,
 * email and alert icons. UpdateList rebuilds the backing list and merges in photos fetched
 * separately by student ID. OnBindViewHolder renders a row and stores its position in each
 * clickable view's Tag. The click handlers read that Tag back, look up the student, and hand the
 * action to the presenter, so rows must be rebound whenever the list changes.
 */
using Android.App;
using Android.Graphics;
using Android.Media;
using Android.Widget;
using Dralevik.GradeBook.Entity;
using Dralevik.GradeBook.Entity.Demographics;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Content;
using Android.Support.V4.OS;
using Android.Opengl;
using Java.Lang.Reflect;
using Android.Provider;
using Android.Webkit;
using Android.Views;
using Android.Net;
using Dralevik.GradeBook;
using Dralevik.GradeBook.Droid;
using Android.Content.Res;
using Dralevik.GradeBook.ServiceAccess;
using static Android.Manifest;
using Android.Hardware;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Java.Net;
using Android.OS;
using Microsoft.AppCenter.Crashes;
using Dralevik.GradeBook.Droid.Demographics;
using Dralevik.GradeBook.Entity.Account;
using System.Net.Http;

namespace Dralevik.GradeBook.Droid
{
    public class StudentImageAdapter : RecyclerView.Adapter
    {
        DemographicsPresenter presenter;
        Activity context;
        /// <summary>
        /// Backing list indexed by adapter position. It is public and SetLatestNames can replace
        /// it, so the handlers read this field at click time rather than a captured copy.
        /// </summary>
        public List<Dralevik.GradeBook.Entity.Demographics.StudentContacts> mDemographicsModelAlbum;
        Dictionary<string, int> filterdict;

        StudentImageAdapterViewHolder vh;
        /// <summary>
        /// Used only to measure a row's height when an alert icon is tapped.
        /// </summary>
        RecyclerView _mRecyclerView;

        internal StudentImageAdapter(Activity context, List<Dralevik.GradeBook.Entity.Demographics.StudentContacts> DemographicsModelAlbum, DemographicsPresenter _presenter, RecyclerView mRecyclerView)
        {
            presenter = _presenter;
            this.context = context;
            this.mDemographicsModelAlbum = DemographicsModelAlbum;
            _mRecyclerView = mRecyclerView;
        }

        public override int ItemCount
        {
            get { return mDemographicsModelAlbum.Count; }
        }

        /// <summary>
        /// Clears the list in place and refills it from the given list, setting each student's
        /// Photo from the photo entry with the same StudentID. When listphoto is null or empty,
        /// existing Photo values are kept. Otherwise a student with no match gets null and shows
        /// the default image. For example, with three students and a photo only for the second, the
        /// first and third end up with a null Photo. A null list simply empties the adapter.
        /// </summary>
        public void UpdateList(List<Dralevik.GradeBook.Entity.Demographics.StudentContacts> list, List<AllStudentsPhotoResponse> listphoto)
        {
            try
            {
                if (list != null)
                {
                    mDemographicsModelAlbum.Clear();
                    foreach (var item in list)
                    {
                        if (listphoto != null && listphoto.Count > 0)
                        {
                            // The first matching photo wins, so later duplicates are ignored. When
                            // nothing matches, the result is null.
                            var photo = listphoto.FirstOrDefault(x => x.StudentID == item.StudentID);
                            item.Photo = photo?.Photo;
                        }
                        mDemographicsModelAlbum.Add(item);
                    }
                    // A full refresh, since any row may have changed.
                    this.NotifyDataSetChanged();
       
                }
                else
                {
                    mDemographicsModelAlbum.Clear();
                    this.NotifyDataSetChanged();
                }
            }
            catch (System.Exception Ex)
            {
                UIHelper.LogException(Ex, context);
            }
        }

        /// <summary>
        /// Swaps in the given list by reference without notifying the RecyclerView, and ignores a
        /// null argument. The caller has to trigger a refresh before rows show the new names.
        /// </summary>
        public void SetLatestNames(List<Dralevik.GradeBook.Entity.Demographics.StudentContacts> DemographicsModelAlbum)
        {
            try
            {
                if (DemographicsModelAlbum != null)
                {
                    this.mDemographicsModelAlbum = DemographicsModelAlbum;
                }
            }
            catch (System.Exception Ex)
            {
                UIHelper.LogException(Ex, context);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.StudentImageRow, parent, false);
            vh = new StudentImageAdapterViewHolder(itemView);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {

                var vh = holder as StudentImageAdapterViewHolder;

                // Data is read by the bound position, as the tags are; AdapterPosition can be -1
                // while layout is pending.
                if (mDemographicsModelAlbum[position].Photo != null && mDemographicsModelAlbum[position].Photo.Length > 0)
                {
                    // Decoding errors that throw are caught here, so the name and icons below are
                    // still bound.
                    try
                    {
                        byte[] imageSource = mDemographicsModelAlbum[position].Photo;
                        Bitmap imgbitmap = BitmapFactory.DecodeByteArray(imageSource, 0, imageSource.Length);
                        vh.studentImage.SetImageBitmap(imgbitmap);
                    }
                    catch (Exception Ex)
                    {
                        UIHelper.LogException(Ex, context);
                    }
                }
                else
                {
                    // Students without photo bytes get the default image, which also replaces any
                    // bitmap left over from a recycled row.
                    vh.studentImage.SetImageResource(Resource.Mipmap.GenericMale);
                }

                // Each clickable view carries its position as a boxed int in Tag. The click
                // handlers cast it back with (int) and use it as an index into the list.
                vh.studentImage.Tag = position;
                vh.StudentName.Text = mDemographicsModelAlbum[position].StudentName;
                vh.StudentName.Tag = position;

                // A phone number that is null, empty or only whitespace gets the grey icon.
                // CallImage_Click applies the same test, so tapping a grey icon does nothing.
                if (mDemographicsModelAlbum[position].Phone != null && mDemographicsModelAlbum[position].Phone.Trim().Length > 0)
                {
                    vh.callImage.SetImageResource(Resource.Mipmap.Call);
                }
                else
                {
                    vh.callImage.SetImageResource(Resource.Mipmap.Call_Grey);
                }
                vh.callImage.Tag = position;

                if (mDemographicsModelAlbum[position].IsAlertFieldPresent)
                {
                    vh.alertImage.SetImageResource(Resource.Mipmap.Alert1);
                    vh.alertImage.Visibility = ViewStates.Visible;
                }
                else
                {
                    // Invisible rather than Gone keeps the icon's space, so the row layout stays
                    // the same whether or not a student has alert fields.
                    vh.alertImage.Visibility = ViewStates.Invisible;
                }
                vh.alertImage.Tag = position;

                // Uses the same blank test as the phone icon, and EmailImage_Click repeats it
                // before calling the presenter.
                if (mDemographicsModelAlbum[position].Email != null && mDemographicsModelAlbum[position].Email.Trim().Length > 0)
                {
                    vh.emailImage.SetImageResource(Resource.Mipmap.Email);
                }
                else
                {
                    vh.emailImage.SetImageResource(Resource.Mipmap.Email_Grey);
                }
                vh.emailImage.Tag = position;


                // Removing each handler before adding it stops a recycled holder from gathering
                // one subscription per bind. Because the handlers are methods of this adapter, the
                // removal matches the earlier subscription and each tap fires once.
                vh.StudentName.Click -= StudentName_Click;
                vh.StudentName.Click += StudentName_Click;
                vh.studentImage.Click -= StudentImage_Click;
                vh.studentImage.Click += StudentImage_Click;
                vh.callImage.Click -= CallImage_Click;
                vh.callImage.Click += CallImage_Click;
                vh.emailImage.Click -= EmailImage_Click;
                vh.emailImage.Click += EmailImage_Click;
                vh.alertImage.Click -= AlertImage_Click;
                vh.alertImage.Click += AlertImage_Click;

                var bitmapName = vh.StudentName.Text.Substring(0, 1).ToUpper();

            }
            catch (Exception Ex)
            {
                UIHelper.LogException(Ex, context);
            }

        }

        /// <summary>
        /// Tapping the name or the photo sends the same student ID to the presenter's
        /// OnStudentImageClick.
        /// </summary>
        private void StudentName_Click(object sender, EventArgs e)
        {
            try
            {
                var view = (TextView)sender;
                var position = (int)view.Tag;
                presenter.OnStudentImageClick(mDemographicsModelAlbum[position].StudentID);
            }
            catch (Exception Ex)
            {
                UIHelper.LogException(Ex, context);
            }
        }

        private void StudentImage_Click(object sender, EventArgs e)
        {
            try
            {
                var view = (ImageView)sender;
                var position = (int)view.Tag;
                presenter.OnStudentImageClick(mDemographicsModelAlbum[position].StudentID);
            }
            catch (Exception Ex)
            {
                UIHelper.LogException(Ex, context);
            }
        }

        private void AlertImage_Click(object sender, EventArgs e)
        {
            try
            {
                var view = (ImageView)sender;
                var position = (int)view.Tag;
                // The height of the first visible child stands for every row and is passed to the
                // presenter with the whole list and the tapped position. For example, a child
                // spanning Top 120 to Bottom 300 gives a cellHeight of 180.
                View itemView = _mRecyclerView.GetChildAt(0);
                int cellHeight = itemView.Bottom - itemView.Top;

                presenter.OnAlertClick(mDemographicsModelAlbum, position, cellHeight);

            }
            catch (Exception Ex)
            {
                UIHelper.LogException(Ex, context);
            }
        }

        private void CallImage_Click(object sender, EventArgs e)
        {
            try
            {
                var view = (ImageView)sender;
                var position = (int)view.Tag;
                if (mDemographicsModelAlbum[position].Phone != null && mDemographicsModelAlbum[position].Phone.Trim().Length > 0)
                {
                    var phone = mDemographicsModelAlbum[position].Phone;
                    presenter.OnClickCall(phone);
                }
            }
            catch (Exception Ex)
            {
                UIHelper.LogException(Ex, context);
            }
        }

        private void EmailImage_Click(object sender, EventArgs e)
        {
            try
            {
                var view = (ImageView)sender;
                var position = (int)view.Tag;

                // Blank or whitespace-only addresses are ignored, matching the grey icon shown by
                // binding.
                if (mDemographicsModelAlbum[position].Email != null && mDemographicsModelAlbum[position].Email.Trim().Length > 0)
                {
                    var email = mDemographicsModelAlbum[position].Email;
                    presenter.OnClickEmail(email);
                }
            }
            catch (Exception Ex)
            {
                UIHelper.LogException(Ex, context);
            }
        }
    }
}
