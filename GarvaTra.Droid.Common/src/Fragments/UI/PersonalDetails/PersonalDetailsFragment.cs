/*
 * Collects the passenger's name and mobile number in two text fields and keeps them in step with a
 * PersonalDetailsModel. UpdateForm copies model values into the fields. UpdateModel copies the
 * fields back into the model and raises its OnUpdated event, which in turn runs UpdateForm.
 * UpdateOnPageSelected triggers UpdateModel when this page is selected. IsValid also pulls the
 * field values in before checking them, but only when the model's UseValidation is set.
 */
using System;

using Android.OS;

using Fragment = Android.Support.V4.App.Fragment;

using TextView = Android.Widget.TextView;
using RelativeLayout = Android.Widget.RelativeLayout;
using ImageView = Android.Widget.ImageView;
using EditText = Android.Widget.EditText;

using GarvaTra.Droid.Common.Adapters;
using GarvaTra.Droid.Common.Utils;

namespace GarvaTra.Droid.Common.Fragments.UI.PersonalDetails
{
    public class PersonalDetailsFragment : UIViewPagerFragmentBase
    {
        public PersonalDetailsModel Model { get; set; }

        Android.Views.View view;
        
        EditText name;
        EditText mobile;
        bool modelEventBound;
        public PersonalDetailsFragment()
        {
            this.Model = new PersonalDetailsModel();
        }
        public PersonalDetailsFragment(PersonalDetailsModel model)
        {
            this.Model = model;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            this.Title = this.Resources.GetString(Resource.String.jobbookingfragment_personaldetailsfragment);
        }
        public override Android.Views.View OnCreateView(
            Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            this.HasOptionsMenu = true;

            if (this.view == null)
            {
                this.view = inflater.Inflate(Resource.Layout.f_personaldetails, null);
            }
            // Runs on every OnCreateView, unlike the model subscription below, so the fields
            // always refer to the current cached view.
            this.FindControls();

            // The pager recreates this page's view as the user swipes, so the handler is added
            // once.
            if (!this.modelEventBound)
            {
                this.Model.OnUpdated += (object sender, EventArgs e) =>
                {
                    this.UpdateForm();
                };
                this.modelEventBound = true;
            }

            this.UpdateForm();

            return this.view;
        }
        public override void OnCreateOptionsMenu(Android.Views.IMenu menu, Android.Views.MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            menu.Add("Next")
                .SetIcon(Resource.Drawable.ic_navigate_next_white_24dp)
                .SetShowAsAction(Android.Views.ShowAsAction.Always);
        }
        void FindControls()
        {
            this.name = this.view.FindViewById<EditText>(Resource.Id.personaldetails_name);
            this.mobile = this.view.FindViewById<EditText>(Resource.Id.personaldetails_mobile);
        }
        /// <summary>
        /// Needs FindControls to have run; raising OnUpdated afterwards makes the bound handler
        /// write the same values back into the fields.
        /// </summary>
        public void UpdateModel()
        {
            this.Model.Name = this.name.Text;
            this.Model.Mobile = this.mobile.Text;

            this.Model.Update();
        }
        void UpdateForm()
        {
            // Skips the copy until FindControls has set the fields, as when the model raises
            // OnUpdated before the view exists; checking name covers mobile too, since
            // FindControls sets both together.
            if (this.name != null)
            {
                this.name.Text = this.Model.Name;
                this.mobile.Text = this.Model.Mobile;
            }
        }
        /// <summary>
        /// Returns true without reading the fields unless UseValidation is set. Otherwise both
        /// fields must be non-empty after UpdateModel; for example, a name of x with an empty
        /// mobile gives false.
        /// </summary>
        public override bool IsValid()
        {
            if (!this.Model.UseValidation)
            {
                return true;
            }

            bool completed = true;

            this.UpdateModel();

            if (string.IsNullOrEmpty(this.Model.Name))
            {
                completed = false;
            }
            if (string.IsNullOrEmpty(this.Model.Mobile))
            {
                completed = false;
            }

            return completed;
        }
        public override void UpdateOnPageSelected()
        {
            base.UpdateOnPageSelected();
            this.UpdateModel();
        }
    }

    #region Model
    public class PersonalDetailsModel
    {
        string name;
        string mobile;

        /// <summary>
        /// Raised only by Update, not by the Name or Mobile setters, so plain assignments leave the
        /// form unchanged.
        /// </summary>
        public event EventHandler OnUpdated;

        public bool UseValidation { get; set; }

        public string Name
        {
            get { return name; }
            set
            {
                this.name = value;
            }
        }
        public string Mobile
        {
            get { return mobile; }
            set
            {
                this.mobile = value;
            }
        }
        /// <summary>
        /// Starts with validation off and empty strings, so IsValid passes by default and
        /// UpdateForm never writes null.
        /// </summary>
        public PersonalDetailsModel()
        {
            this.UseValidation = false;

            this.Name = "";
            this.Mobile = "";
        }
        public void Update()
        {
            if (this.OnUpdated != null)
            {
                this.OnUpdated(this, null);
            }
        }
    }
    #endregion
}
