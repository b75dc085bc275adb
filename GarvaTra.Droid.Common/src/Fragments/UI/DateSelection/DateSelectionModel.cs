/*
 * Starts a new selection as an immediate booking, with SelectedValue preset to five minutes after
 * the model is created.
 */
using System;
using Android.App;

namespace GarvaTra.Droid.Common.Fragments.UI.DateSelection
{
    public class DateSelectionModel
    {
        public DateSelectionModel()
        {
            Immediately = true;
            SelectedValue = DateTime.Now.AddMinutes(5);
        }
        public bool Immediately { get; set; }
        public DateTime SelectedValue { get; set; }

    }
}
