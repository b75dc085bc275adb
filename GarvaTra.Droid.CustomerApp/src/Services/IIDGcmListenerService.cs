/*
 * Receives GCM push messages for the passenger app and turns them into app-level broadcasts. Each
 * message's Bundle is checked for a serialized cabBookingResponse or cancelBookingNotice JSON
 * payload. The "type" entry then picks a broadcast method, which sends an Intent carrying the
 * payload re-serialized as JSON and updates AppGarvaTra.Current.HasOpenRequest. Booking responses
 * are also kept in private shared preferences under "last_msg". A message with neither payload is
 * only checked for the Device_Registration type, which shows a local welcome notification.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Gcm;
using Android.OS;
using Android.Runtime;
using GarvaTra.Core;
using GarvaTra.Core.Models;
using GarvaTra.Droid.Common.Receivers;
using GarvaTra.Droid.CustomerApp.Utils;
using GarvaTra.Droid.CustomerApp.Events;

namespace GarvaTra.Droid.CustomerApp.Services
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE", "android.intent.action.BOOT_COMPLETED" })]
    public class IIDGcmListenerService : GcmListenerService
    {
        public override void OnMessageReceived(string from, Bundle  data)
        {            
            Android.Util.Log.Info("GarvaTra.Droid.CustomerApp.Services.IIDGcmListenerService", "OnMessageReceived() fired!");
            
            var message = string.Empty;
            var parameters = new Dictionary<string, object>();
            
            if (data != null)
            {
                // Read as a serializable and turned into text with ToString in the payload
                // branches, so a message that carries a payload must also carry "type" or that
                // ToString call fails on null.
                var type = data.GetSerializable("type");
                // Both payloads are parsed before branching; a key whose text Newtonsoft cannot
                // read as JSON makes the deserialize call throw out of this handler.
                var bookingResponse = GetCabBookingResponseData(data);
                var cancelNotification = GetCancelBookingNoticeResponseData(data);

                // The booking response takes precedence: a message carrying both payloads follows
                // this branch, and its cancel notice is ignored.
                if(bookingResponse != null)
                {
                    // A type not listed here sends no broadcast and leaves HasOpenRequest
                    // unchanged, but the response is still stored below.
                    switch (type.ToString())
                    {
                        case ("User_JobTimedOut"):          { BroadcastJobTimeOut(bookingResponse); break; }
                        case ("CustomerJobAccepted"):       { BroadcastJobAccepted(bookingResponse); break; }
                        case ("Passenger_PaymentTaken"):    { BroadcastPaymentTaken(bookingResponse); break; }
                    }

                    foreach (var key in data.KeySet())
                        parameters.Add(key, data.Get(key));

                    // "last_msg" keeps the booking response of the latest message.
                    message = Newtonsoft.Json.JsonConvert.SerializeObject(bookingResponse);
                    StoreMessageJson(message);
                }
                else if(cancelNotification != null)
                {
                    switch (type.ToString())
                    {
                        case ("CustomerJobCancelled"):      { BroadcastJobCancelled(cancelNotification); break; }                        
                    }
                }
                else
                {
                    // Here the type is read as a plain string, and any type other than
                    // Device_Registration is dropped without effect.
                    var messageType = data.GetString("type");
                    switch(messageType)
                    {                        
                        case ("Device_Registration"):
                        {
                            Dialogs.SendLocalNotification(Application.Context, "Welcome", "You are now registered for notifications");
                            break;
                        }                        
                    }
                }                
            }
        }
        
        // Overwrites the single "last_msg" entry in a private preferences file named after the
        // package; Commit writes it synchronously before returning.
        void StoreMessageJson(string cabBookingResponseJson)
        {
            var prefs = GetSharedPreferences(Application.Context.PackageName, FileCreationMode.Private);
            var prefEditor = prefs.Edit();
            prefEditor.PutString("last_msg", cabBookingResponseJson);
            prefEditor.Commit();
        }

        // Payment taken and job timed out both end the request, so these two methods clear
        // HasOpenRequest after broadcasting.
        void BroadcastPaymentTaken(CabBookingResponse cabBookingResponse)
        {
            var intent = new Intent(PasengerRecieverTypes.PaymentTaken);
            intent.PutExtra("cabBookingResponse", Newtonsoft.Json.JsonConvert.SerializeObject(cabBookingResponse));
            SendBroadcast(intent);
            SetStatusOpenRequest(false);
        }
        void BroadcastJobTimeOut(CabBookingResponse cabBookingResponse)
        {
            var intent = new Intent(PasengerRecieverTypes.JobTimeOut);
            intent.PutExtra("cabBookingResponse", Newtonsoft.Json.JsonConvert.SerializeObject(cabBookingResponse));
            SendBroadcast(intent);
            SetStatusOpenRequest(false);
        }
        void BroadcastJobAccepted(CabBookingResponse cabBookingResponse)
        {
            var intent = new Intent(PasengerRecieverTypes.JobAccepted);
            intent.PutExtra("cabBookingResponse", Newtonsoft.Json.JsonConvert.SerializeObject(cabBookingResponse));
            // An ordered broadcast delivers the intent to receivers one at a time by priority, and
            // any of them can stop it reaching the rest, unlike the plain SendBroadcast calls used
            // elsewhere.
            SendOrderedBroadcast(intent,null);
            SetStatusOpenRequest(true);
        }

        void BroadcastJobCancelled(CancelBookingNotice cancelBookingNotice)
        {
            // A cancellation is delivered as a navigation intent pointing at the Bookings item,
            // with the cancel notice attached as JSON.
            var intent = new Intent(PasengerRecieverTypes.Navigation);
            intent.PutExtra("navItemId", (int)NavItems.Bookings);
            intent.PutExtra("cancelBookingNotice", Newtonsoft.Json.JsonConvert.SerializeObject(cancelBookingNotice));
            SendBroadcast(intent);
            SetStatusOpenRequest(true);
        }

        void SetStatusOpenRequest(bool status)
        {
            AppGarvaTra.Current.HasOpenRequest = status;
        }

        // Returns null when the message has no "cabBookingResponse" entry; otherwise the entry's
        // text is deserialized with Newtonsoft, and the method below does the same for
        // "cancelBookingNotice".
        CabBookingResponse GetCabBookingResponseData(Bundle data)
        {
            CabBookingResponse cabBookingResponse = null;
            var cabBookingResponseJson = data.GetSerializable("cabBookingResponse");
            if (cabBookingResponseJson != null)
            {
                cabBookingResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<CabBookingResponse>(cabBookingResponseJson.ToString());
            }

            return cabBookingResponse;
        }

        CancelBookingNotice GetCancelBookingNoticeResponseData(Bundle data)
        {
            CancelBookingNotice cancelBookingNotice = null;
            var cancelBookingNoticeJson = data.GetSerializable("cancelBookingNotice");
            if (cancelBookingNoticeJson != null)
            {
                cancelBookingNotice = Newtonsoft.Json.JsonConvert.DeserializeObject<CancelBookingNotice>(cancelBookingNoticeJson.ToString());
            }

            return cancelBookingNotice;
        }
    }
}
