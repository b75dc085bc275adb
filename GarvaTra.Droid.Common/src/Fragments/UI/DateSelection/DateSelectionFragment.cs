/*
 * Lets the user choose between an immediate booking and a later pickup time, shown as one page of
 * the job booking pager. The date button opens a DatePickerDialog bounded around now plus 65
 * minutes. HandleDateSet stores the chosen date and opens a TimePickerDialog, and HandleTimeSet
 * merges the chosen time into Model.SelectedValue. UpdateUI then rewrites the selected-date text
 * and highlights the active button. IsValid accepts Immediately, or a time at least 60 minutes
 * ahead and no more than 30 whole days away.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using GarvaTra.Droid.Common.Services;
using TinyIoC;
using GarvaTra.Core.Constants;
using GarvaTra.Core.Models.FareApiModels;
using System.Globalization;

namespace GarvaTra.Droid.Common.Fragments.UI.DateSelection
{
    public class DateSelectionFragment : UIViewPagerFragmentBase
    {
        const int errorTolerance = 5;
        /// <summary>
        /// Value in minutes: a scheduled time closer to now than this fails IsValid. For example,
        /// at 10:00 a pick of 10:45 is 45 minutes away and fails, while 11:30 passes.
        /// </summary>
        const int immediateTolerance = 60;

        View view;
        /// <summary>
        /// Set to now plus 65 minutes when the date picker opens, and used as the time picker's
        /// starting hour and minute. HandleTimeSet then overwrites it with the chosen date and
        /// time.
        /// </summary>
        DateTime defaultDate;

        #region Controls

        Button btnImmediateTime;
        Button btnOpenDatePicker;
        #endregion

        public DateSelectionModel Model { get; set; }

        public DateSelectionFragment()
        {
            Model = new DateSelectionModel();
        }

        public DateSelectionFragment(DateSelectionModel model)
        {
            Model = model;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            Title = Resources.GetString(Resource.String.jobbookingfragment_dateselectionfragment);
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.f_dateselectionfragment, null);
            }

            btnOpenDatePicker = view.FindViewById<Button>(Resource.Id.btnDatePicker);
            // The guard stops a second click handler being added when the cached view is reused;
            // the immediate button below has the same guard.
            if (!btnOpenDatePicker.HasOnClickListeners)
            {
                btnOpenDatePicker.Click += delegate
                {
                    defaultDate = DateTime.Now.AddMinutes(65);
                    // DatePickerDialog months are zero-based, hence Month - 1. MinDate and MaxDate
                    // are milliseconds since the Unix epoch, here running from 3 hours before the
                    // default date to 30 days after it.
                    var datePicker = new DatePickerDialog(Activity, HandleDateSet, 
                        defaultDate.Year, defaultDate.Month - 1, 
                        defaultDate.Day)
                    {
                        DatePicker =
                    {
                        DateTime = DateTime.Now,
                        MaxDate = (long)(defaultDate.AddDays(30) - new DateTime(1970, 1, 1)).TotalMilliseconds,
                        MinDate = (long)(defaultDate.AddHours(-3) - new DateTime(1970, 1, 1)).TotalMilliseconds,
                    }
                    };
                    datePicker.Show();
                };
            }

            btnImmediateTime = view.FindViewById<Button>(Resource.Id.btnImmediateTime);
            if (!btnImmediateTime.HasOnClickListeners)
            {
                // Choosing immediate keeps the last SelectedValue, but GetDateString and IsValid
                // ignore it while Immediately is true.
                btnImmediateTime.Click += delegate
                {
                    Model.Immediately = true;
                    UpdateUI();
                };
            }

            UpdateUI();

            return view;
        }

        private void SetButtonUI()
        {
            // Skipped when the fragment has no Activity, for example when it is detached.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    if (Model.Immediately)
                    {
                        btnImmediateTime.SetBackgroundColor(Resources.GetColor(Resource.Color.garvatra_orange));
                        btnOpenDatePicker.SetBackgroundColor(Resources.GetColor(Resource.Color.white));
                    }
                    else
                    {
                        btnImmediateTime.SetBackgroundColor(Resources.GetColor(Resource.Color.white));
                        btnOpenDatePicker.SetBackgroundColor(Resources.GetColor(Resource.Color.garvatra_orange));
                    }
                });
            }
        }

        private string GetDateString(DateTime dateTime)
        {
            // Whole days between the dates, so a date in early January picked in late December
            // counts the days across the new year.
            var days = (dateTime.Date - DateTime.Now.Date).Days;
            // Negative day counts also count as today, so a past date reads "Today at ...".
            // Because isToday and isTomorrow are tested first, isThisWeek covers days 2 to 6; 3
            // days ahead at 9:30 gives the weekday name followed by "morning at 9:30am", and 10
            // days ahead appends the short date.
            bool isToday = days < 1;
            bool isTomorrow = days == 1;
            bool isThisWeek = days < 7;
            bool isMorning = dateTime.Hour < 12;

            if (Model.Immediately)
            {
                return $"Immediately";
            }
            else if (isToday)
            {
                // The AM/PM marker uses the invariant culture and is lowercased, so 14:05 becomes
                // "2:05pm".
                return $"Today at {dateTime:h:mm}{dateTime.ToString("tt", CultureInfo.InvariantCulture).ToLower()}";
            }
            else if (isTomorrow)
            {
                return $"Tomorrow at {dateTime:h:mm}{dateTime.ToString("tt", CultureInfo.InvariantCulture).ToLower()}";
            }
            else if (isThisWeek)
            {
                return $"{dateTime.DayOfWeek} {(isMorning ? "morning" : "afternoon")} at {dateTime:h:mm}{dateTime.ToString("tt", CultureInfo.InvariantCulture).ToLower()}";
            }

            return $"{dateTime.DayOfWeek} {(isMorning ? "morning" : "afternoon")} at {dateTime:h:mm}{dateTime.ToString("tt", CultureInfo.InvariantCulture).ToLower()} on {dateTime.ToShortDateString()}";
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            menu.Add("Next").SetIcon(Resource.Drawable.ic_navigate_next_white_24dp).SetShowAsAction(ShowAsAction.Always);
        }

        private bool CheckImmediateTime(DateTime dateTime)
        {
            // The difference is negative for past times, so any past time also counts as inside
            // the immediate window.
            return (dateTime - DateTime.Now).TotalMinutes < immediateTolerance;
        }

        public override void UpdateOnPageSelected()
        {

        }

        #region UI Event handlers

        private void UpdateUI()
        {
            view.FindViewById<TextView>(Resource.Id.dateselectionfragment_selecteddate).Text = Model.Immediately ? "Immediately" : GetDateString(Model.SelectedValue);
            // Any future SelectedValue, including the default of 5 minutes ahead, labels the
            // button "Edit Booking Time"; otherwise it reads "Later".
            view.FindViewById<Button>(Resource.Id.btnDatePicker).Text = Model.SelectedValue > DateTime.Now ? "Edit Booking Time" : "Later";
            SetButtonUI();


        }

        private void HandleDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // A date too far away falls back to an immediate booking, and the time picker is not
            // opened.
            if (IsDateMoreThan30DaysAway(e.Date))
            {
                Model.Immediately = true;
                Activity.RunOnUiThread(() =>
                {
                    Toast.MakeText(Activity, "Please select a date within the next 30 days", ToastLength.Short).Show();

                });
            }
            else
            {
                Model.Immediately = false;
                // The time of day is filled in afterwards by HandleTimeSet.
                Model.SelectedValue = e.Date;
                UpdateUI();
                // The final true asks for a 24-hour clock, and the picker starts at defaultDate's
                // hour and minute.
                var timePicker = new TimePickerDialog(Activity, HandleTimeSet, defaultDate.Hour, defaultDate.Minute, true);
                timePicker.Show();
            }
        }

        /// <summary>
        /// Duration() makes the check symmetric, so a date more than 30 whole days in the past or
        /// the future returns true. For example, 30 days and 23 hours gives
        /// Days = 30, which passes.
        /// </summary>
        private bool IsDateMoreThan30DaysAway(DateTime date)
        {
            var difference = DateTime.Now - date;
            difference = difference.Duration();
            return difference.Days > 30;
        }

        private void HandleTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Model.Immediately = false;
            // Keeps the picked day and replaces its time with the chosen hour and minute, with
            // seconds set to zero; the 12th plus 14:30 gives 14:30:00 on the 12th.
            defaultDate = new DateTime(Model.SelectedValue.Year, Model.SelectedValue.Month, Model.SelectedValue.Day, e.HourOfDay, e.Minute, 0);
            Model.SelectedValue = defaultDate;
            // Called so that the invalid toast shows when the time is too soon or too far away;
            // UpdateUI runs either way.
            IsValid();
            UpdateUI();
        }

        #endregion

        public override bool IsValid()
        {
            if (Model.Immediately)
            {
                return true;
            }
            else
            {
                // Immediately is false in this branch, so the result reduces to "at least
                // immediateTolerance minutes ahead and no more than 30 whole days away".
                bool isImmediateTime = CheckImmediateTime(Model.SelectedValue);

                bool immediate = !isImmediateTime && !Model.Immediately;
                bool inRange = !IsDateMoreThan30DaysAway(Model.SelectedValue);
                bool immediateCheck = (immediate && inRange) || Model.Immediately;

                if (!immediateCheck)
                {
                    ShowInvalid();
                }
                return immediateCheck;
            }
        }
        public void ShowInvalid()
        {
            Toast.MakeText(Android.App.Application.Context, "Please select a 'Immediate' or a time at least 65 minutes from now", ToastLength.Short).Show();
        }
    }
}
