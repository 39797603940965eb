/*
 * Provides a support-library Fragment subclass whose OnCreate and OnCreateView only forward to the
 * base class, so it adds no behavior of its own to fragments built on it.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

namespace Dralevik.GradeBook.Droid
{
    public class BaseFragment : Fragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

      
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            return base.OnCreateView(inflater, container, savedInstanceState);

        }

    }
}
