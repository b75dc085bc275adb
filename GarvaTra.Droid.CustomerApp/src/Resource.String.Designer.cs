#pragma warning disable 1591

namespace GarvaTra.Droid.CustomerApp {
    
    
    public partial class Resource {
        public class String {
            
            // aapt resource value: 0x7f080038
            public const int ApplicationName = 2131230776;
            
            // aapt resource value: 0x7f080037
            public const int Hello = 2131230775;
            
            // aapt resource value: 0x7f080021
            public const int abc_action_bar_home_description = 2131230753;
            
            // aapt resource value: 0x7f080022
            public const int abc_action_bar_home_description_format = 2131230754;
            
            // aapt resource value: 0x7f080023
            public const int abc_action_bar_home_subtitle_description_format = 2131230755;
            
            // aapt resource value: 0x7f080024
            public const int abc_action_bar_up_description = 2131230756;
            
            // aapt resource value: 0x7f080025
            public const int abc_action_menu_overflow_description = 2131230757;
            
            // aapt resource value: 0x7f080026
            public const int abc_action_mode_done = 2131230758;
            
            // aapt resource value: 0x7f080027
            public const int abc_activity_chooser_view_see_all = 2131230759;
            
            // aapt resource value: 0x7f080028
            public const int abc_activitychooserview_choose_application = 2131230760;
            
            // aapt resource value: 0x7f080029
            public const int abc_capital_off = 2131230761;
            
            // aapt resource value: 0x7f08002a
            public const int abc_capital_on = 2131230762;
            
            // aapt resource value: 0x7f08002b
            public const int abc_search_hint = 2131230763;
            
            // aapt resource value: 0x7f08002c
            public const int abc_searchview_description_clear = 2131230764;
            
            // aapt resource value: 0x7f08002d
            public const int abc_searchview_description_query = 2131230765;
            
            // aapt resource value: 0x7f08002e
            public const int abc_searchview_description_search = 2131230766;
            
            // aapt resource value: 0x7f08002f
            public const int abc_searchview_description_submit = 2131230767;
            
            // aapt resource value: 0x7f080030
            public const int abc_searchview_description_voice = 2131230768;
            
            // aapt resource value: 0x7f080031
            public const int abc_shareactionprovider_share_with = 2131230769;
            
            // aapt resource value: 0x7f080032
            public const int abc_shareactionprovider_share_with_application = 2131230770;
            
            // aapt resource value: 0x7f080033
            public const int abc_toolbar_collapse_description = 2131230771;
            
            // aapt resource value: 0x7f08003a
            public const int app_name = 2131230778;
            
            // aapt resource value: 0x7f080035
            public const int appbar_scrolling_view_behavior = 2131230773;
            
            // aapt resource value: 0x7f080003
            public const int auth_google_play_services_client_facebook_display_name = 2131230723;
            
            // aapt resource value: 0x7f080002
            public const int auth_google_play_services_client_google_display_name = 2131230722;
            
            // aapt resource value: 0x7f080051
            public const int booking_detail_btn_donate_charity = 2131230801;
            
            // aapt resource value: 0x7f080050
            public const int booking_detail_btn_donate_driver = 2131230800;
            
            // aapt resource value: 0x7f08004a
            public const int bookingsummaryfragment_fare_estimate = 2131230794;
            
            // aapt resource value: 0x7f080048
            public const int bookingsummaryfragment_fare_estimate_label_destination_text = 2131230792;
            
            // aapt resource value: 0x7f08004d
            public const int bookingsummaryfragment_fare_estimate_label_journeydate_text = 2131230797;
            
            // aapt resource value: 0x7f080047
            public const int bookingsummaryfragment_fare_estimate_label_origin_text = 2131230791;
            
            // aapt resource value: 0x7f08004c
            public const int bookingsummaryfragment_fare_estimate_label_passengername_text = 2131230796;
            
            // aapt resource value: 0x7f080049
            public const int bookingsummaryfragment_fare_estimate_label_text = 2131230793;
            
            // aapt resource value: 0x7f08004b
            public const int bookingsummaryfragment_terms = 2131230795;
            
            // aapt resource value: 0x7f08003e
            public const int btn_Buy_More_Credits = 2131230782;
            
            // aapt resource value: 0x7f08003f
            public const int btn_Job_Info = 2131230783;
            
            // aapt resource value: 0x7f080036
            public const int character_counter_pattern = 2131230774;
            
            // aapt resource value: 0x7f08003b
            public const int chooseArea = 2131230779;
            
            // aapt resource value: 0x7f08001a
            public const int common_google_play_services_api_unavailable_text = 2131230746;
            
            // aapt resource value: 0x7f08000c
            public const int common_google_play_services_enable_button = 2131230732;
            
            // aapt resource value: 0x7f08000b
            public const int common_google_play_services_enable_text = 2131230731;
            
            // aapt resource value: 0x7f08000a
            public const int common_google_play_services_enable_title = 2131230730;
            
            // aapt resource value: 0x7f080009
            public const int common_google_play_services_install_button = 2131230729;
            
            // aapt resource value: 0x7f080007
            public const int common_google_play_services_install_text_phone = 2131230727;
            
            // aapt resource value: 0x7f080008
            public const int common_google_play_services_install_text_tablet = 2131230728;
            
            // aapt resource value: 0x7f080006
            public const int common_google_play_services_install_title = 2131230726;
            
            // aapt resource value: 0x7f080015
            public const int common_google_play_services_invalid_account_text = 2131230741;
            
            // aapt resource value: 0x7f080014
            public const int common_google_play_services_invalid_account_title = 2131230740;
            
            // aapt resource value: 0x7f080013
            public const int common_google_play_services_network_error_text = 2131230739;
            
            // aapt resource value: 0x7f080012
            public const int common_google_play_services_network_error_title = 2131230738;
            
            // aapt resource value: 0x7f080005
            public const int common_google_play_services_notification_ticker = 2131230725;
            
            // aapt resource value: 0x7f08001e
            public const int common_google_play_services_restricted_profile_text = 2131230750;
            
            // aapt resource value: 0x7f08001d
            public const int common_google_play_services_restricted_profile_title = 2131230749;
            
            // aapt resource value: 0x7f08001c
            public const int common_google_play_services_sign_in_failed_text = 2131230748;
            
            // aapt resource value: 0x7f08001b
            public const int common_google_play_services_sign_in_failed_title = 2131230747;
            
            // aapt resource value: 0x7f080004
            public const int common_google_play_services_unknown_issue = 2131230724;
            
            // aapt resource value: 0x7f080017
            public const int common_google_play_services_unsupported_text = 2131230743;
            
            // aapt resource value: 0x7f080016
            public const int common_google_play_services_unsupported_title = 2131230742;
            
            // aapt resource value: 0x7f080018
            public const int common_google_play_services_update_button = 2131230744;
            
            // aapt resource value: 0x7f08000e
            public const int common_google_play_services_update_text = 2131230734;
            
            // aapt resource value: 0x7f08000d
            public const int common_google_play_services_update_title = 2131230733;
            
            // aapt resource value: 0x7f080011
            public const int common_google_play_services_updating_text = 2131230737;
            
            // aapt resource value: 0x7f080010
            public const int common_google_play_services_updating_title = 2131230736;
            
            // aapt resource value: 0x7f08000f
            public const int common_google_play_services_wear_update_text = 2131230735;
            
            // aapt resource value: 0x7f080019
            public const int common_open_on_phone = 2131230745;
            
            // aapt resource value: 0x7f08001f
            public const int common_signin_button_text = 2131230751;
            
            // aapt resource value: 0x7f080020
            public const int common_signin_button_text_long = 2131230752;
            
            // aapt resource value: 0x7f08003c
            public const int creditsHeader1 = 2131230780;
            
            // aapt resource value: 0x7f08003d
            public const int creditsHeader2 = 2131230781;
            
            // aapt resource value: 0x7f08004e
            public const int hello = 2131230798;
            
            // aapt resource value: 0x7f080042
            public const int jobbookingfragment_addressfragment = 2131230786;
            
            // aapt resource value: 0x7f080043
            public const int jobbookingfragment_addresslistfragment = 2131230787;
            
            // aapt resource value: 0x7f080046
            public const int jobbookingfragment_bookingsummaryfragment = 2131230790;
            
            // aapt resource value: 0x7f080044
            public const int jobbookingfragment_dateselectionfragment = 2131230788;
            
            // aapt resource value: 0x7f080045
            public const int jobbookingfragment_paymentcardsetupfragment = 2131230789;
            
            // aapt resource value: 0x7f080041
            public const int jobbookingfragment_personaldetailsfragment = 2131230785;
            
            // aapt resource value: 0x7f080039
            public const int library_name = 2131230777;
            
            // aapt resource value: 0x7f080052
            public const int nav_book_cab = 2131230802;
            
            // aapt resource value: 0x7f080053
            public const int nav_bookings = 2131230803;
            
            // aapt resource value: 0x7f080055
            public const int nav_my_profile = 2131230805;
            
            // aapt resource value: 0x7f080054
            public const int nav_payment_method = 2131230804;
            
            // aapt resource value: 0x7f080057
            public const int nav_settings = 2131230807;
            
            // aapt resource value: 0x7f080056
            public const int nav_sub_change_password = 2131230806;
            
            // aapt resource value: 0x7f080058
            public const int nav_sub_logout = 2131230808;
            
            // aapt resource value: 0x7f080001
            public const int place_autocomplete_clear_button = 2131230721;
            
            // aapt resource value: 0x7f080000
            public const int place_autocomplete_search_hint = 2131230720;
            
            // aapt resource value: 0x7f080040
            public const int purchase_ChooseAmount = 2131230784;
            
            // aapt resource value: 0x7f08004f
            public const int spinner_referral = 2131230799;
            
            // aapt resource value: 0x7f080034
            public const int status_bar_notification_info_overflow = 2131230772;
            
            static String() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String() {
            }
        }
    }
}
