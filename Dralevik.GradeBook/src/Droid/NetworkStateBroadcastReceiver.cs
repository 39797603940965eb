/*
 * Relays every received broadcast to ConnectionStateChanged subscribers without any intent data,
 * and does nothing when no handler is attached.
 */
using Android.Content;
using System;

namespace Dralevik.GradeBook.Droid
{
    [BroadcastReceiver]
    public class NetworkStateBroadcastReceiver : BroadcastReceiver
    {
        public event EventHandler ConnectionStateChanged;

        public override void OnReceive(Context context, Intent intent)
        {
            ConnectionStateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
