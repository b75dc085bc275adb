/*
 * Holds the recent message list and raises OnUpdateModel every time a list is assigned, so the
 * owning fragment can redraw. Changes made inside the list raise nothing. The constructor starts
 * with an empty list, and the static helpers convert the model to and from JSON with Json.NET.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using GarvaTra.Core.Models.GarvaTraAPIResponses;

namespace GarvaTra.Droid.Common.Fragments.UI.RecentNotifications
{
    public class RecentNotificationsFragmentModel
    {
		private List<RecentMessage> recentMessages;

		public event EventHandler OnUpdateModel;
		private void Update()
		{
			if (OnUpdateModel != null)
			{
				OnUpdateModel (this, null);
			}
		}

        public List<RecentMessage> RecentMessages
        {
			get { return recentMessages; }
            set
            {
                recentMessages = value;
				Update ();
            }
        }

		public RecentNotificationsFragmentModel()
		{
            RecentMessages = new List<RecentMessage>();
		}

		public static string GetModelJson(RecentNotificationsFragmentModel model) {
			return JsonConvert.SerializeObject (model);
		}

		public static RecentNotificationsFragmentModel GetJobBookingModel(string json) {
			return JsonConvert.DeserializeObject<RecentNotificationsFragmentModel> (json);
		} 
    }
}
