/*
 * Defines an AppCompat activity base whose OnCreate only forwards to the base implementation, so
 * it adds no behavior beyond its Label attribute.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;

namespace Dralevik.GradeBook.Droid
{
    [Activity(Label ="BaseAcivity")]
    public class BaseAcivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
     
    }
}
