/*
 * Shows a dialog that asks for a cancellation reason and offers two buttons. Either button
 * dismisses the dialog and then raises OnDismissed with the typed text. Confirmed is true for the
 * cancel button and false for the other, so subscribers get the reason in both cases.
 */
using System;

using Android.Support.V4.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;


namespace GarvaTra.Droid.Common.Fragments.UI.CurrentJob
{
	public class CancellationDialogFragment : DialogFragment
	{
        EditText txtReason;
        Button btnCancel;
        Button btnNoCancel;

        /// <summary>
        /// Raised after Dismiss has been called, so handlers run while the dialog is already
        /// closing. It is not raised when no handler is attached.
        /// </summary>
        public event EventHandler<DialogEventArgs> OnDismissed;

		public override void OnCreate (Bundle savedInstanceState)
		{
            base.OnCreate (savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            var dialogView = inflater.Inflate(Resource.Layout.f_jobcancellation, container, false);
            Dialog.SetTitle("Booking Cancellation");

            txtReason = dialogView.FindViewById<EditText>(Resource.Id.editTextReason);

            btnCancel = dialogView.FindViewById<Button>(Resource.Id.btnCancel);
            btnCancel.Click += BtnCancel_Click;

            btnNoCancel = dialogView.FindViewById<Button>(Resource.Id.btnNoCancel);
            btnNoCancel.Click += btnNoCancel_Click;

            return dialogView;
		}

        void BtnCancel_Click(object sender, EventArgs e)
        {
            Dismiss();
            if (OnDismissed != null)
                OnDismissed(this, new DialogEventArgs { Text = txtReason.Text, Confirmed = true });
        }

        void btnNoCancel_Click(object sender, EventArgs e)
        {
            Dismiss();
            if (OnDismissed != null)
                OnDismissed(this, new DialogEventArgs { Text = txtReason.Text, Confirmed = false});
        }
    }
}
