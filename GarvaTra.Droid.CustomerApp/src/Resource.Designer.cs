#pragma warning disable 1591

namespace GarvaTra.Droid.CustomerApp {
    
    
    /// <summary>
    ///  Helper class that wraps the underlying Android resource system and other
    ///  assets.  See: http://developer.android.com/guide/topics/resources/providing-resources.html
    /// </summary>
    public partial class Resource {
        
        public class Drawable {
            
            // aapt resource value: 0x7f02015c
            public const int car_icon_large = 2130837852;
            
            // aapt resource value: 0x7f02015d
            public const int ic_menu_40 = 2130837853;
            
            // aapt resource value: 0x7f02015e
            public const int icon = 2130837854;
            
            // aapt resource value: 0x7f02015f
            public const int icon_notification = 2130837855;
            
            // aapt resource value: 0x7f020160
            public const int status_warning = 2130837856;
            
            static Drawable() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public class Id {
            
            // aapt resource value: 0x7f0a0049
            public const int a_waypointsviewholder_icon = 2131361865;
            
            // aapt resource value: 0x7f0a004a
            public const int a_waypointsviewholder_textline1 = 2131361866;
            
            // aapt resource value: 0x7f0a004b
            public const int a_waypointsviewholder_textline2 = 2131361867;
            
            // aapt resource value: 0x7f0a0158
            public const int action0 = 2131362136;
            
            // aapt resource value: 0x7f0a006c
            public const int action_bar = 2131361900;
            
            // aapt resource value: 0x7f0a0001
            public const int action_bar_activity_content = 2131361793;
            
            // aapt resource value: 0x7f0a006b
            public const int action_bar_container = 2131361899;
            
            // aapt resource value: 0x7f0a0067
            public const int action_bar_root = 2131361895;
            
            // aapt resource value: 0x7f0a0002
            public const int action_bar_spinner = 2131361794;
            
            // aapt resource value: 0x7f0a004d
            public const int action_bar_subtitle = 2131361869;
            
            // aapt resource value: 0x7f0a004c
            public const int action_bar_title = 2131361868;
            
            // aapt resource value: 0x7f0a006d
            public const int action_context_bar = 2131361901;
            
            // aapt resource value: 0x7f0a015c
            public const int action_divider = 2131362140;
            
            // aapt resource value: 0x7f0a0003
            public const int action_menu_divider = 2131361795;
            
            // aapt resource value: 0x7f0a0004
            public const int action_menu_presenter = 2131361796;
            
            // aapt resource value: 0x7f0a0069
            public const int action_mode_bar = 2131361897;
            
            // aapt resource value: 0x7f0a0068
            public const int action_mode_bar_stub = 2131361896;
            
            // aapt resource value: 0x7f0a004e
            public const int action_mode_close_button = 2131361870;
            
            // aapt resource value: 0x7f0a004f
            public const int activity_chooser_view_content = 2131361871;
            
            // aapt resource value: 0x7f0a007f
            public const int ad_expandable_list_item_detail_address = 2131361919;
            
            // aapt resource value: 0x7f0a007d
            public const int ad_expandable_list_item_detail_booking_date = 2131361917;
            
            // aapt resource value: 0x7f0a0080
            public const int ad_expandable_list_item_detail_customer_name = 2131361920;
            
            // aapt resource value: 0x7f0a0081
            public const int ad_expandable_list_item_detail_customer_number = 2131361921;
            
            // aapt resource value: 0x7f0a007b
            public const int ad_expandable_list_item_detail_location_icon = 2131361915;
            
            // aapt resource value: 0x7f0a0082
            public const int ad_expandable_list_item_detail_notes = 2131361922;
            
            // aapt resource value: 0x7f0a007c
            public const int ad_expandable_list_item_detail_street_name = 2131361916;
            
            // aapt resource value: 0x7f0a0083
            public const int ad_expandable_list_item_select_btnselect = 2131361923;
            
            // aapt resource value: 0x7f0a00b8
            public const int address_address1 = 2131361976;
            
            // aapt resource value: 0x7f0a00ba
            public const int address_address2 = 2131361978;
            
            // aapt resource value: 0x7f0a00b7
            public const int address_buildingidentifier = 2131361975;
            
            // aapt resource value: 0x7f0a00bf
            public const int address_button_container = 2131361983;
            
            // aapt resource value: 0x7f0a00bb
            public const int address_city = 2131361979;
            
            // aapt resource value: 0x7f0a00c1
            public const int address_clear_button = 2131361985;
            
            // aapt resource value: 0x7f0a00bc
            public const int address_county = 2131361980;
            
            // aapt resource value: 0x7f0a00c0
            public const int address_geocode_address_button = 2131361984;
            
            // aapt resource value: 0x7f0a00b9
            public const int address_geocode_current_location_button = 2131361977;
            
            // aapt resource value: 0x7f0a00c2
            public const int address_geocode_progressbar = 2131361986;
            
            // aapt resource value: 0x7f0a00be
            public const int address_notes = 2131361982;
            
            // aapt resource value: 0x7f0a00bd
            public const int address_postcode = 2131361981;
            
            // aapt resource value: 0x7f0a00c3
            public const int addresslistdialogfragment_listview = 2131361987;
            
            // aapt resource value: 0x7f0a00c6
            public const int addresslistfragment_preselection_info_container = 2131361990;
            
            // aapt resource value: 0x7f0a00c7
            public const int addresslistfragment_preselection_info_text = 2131361991;
            
            // aapt resource value: 0x7f0a00c4
            public const int addresslistfragmentcontainer = 2131361988;
            
            // aapt resource value: 0x7f0a0010
            public const int adjust_height = 2131361808;
            
            // aapt resource value: 0x7f0a0011
            public const int adjust_width = 2131361809;
            
            // aapt resource value: 0x7f0a005b
            public const int alertTitle = 2131361883;
            
            // aapt resource value: 0x7f0a0028
            public const int always = 2131361832;
            
            // aapt resource value: 0x7f0a0094
            public const int animatedprogress_imageview = 2131361940;
            
            // aapt resource value: 0x7f0a014e
            public const int appbar = 2131362126;
            
            // aapt resource value: 0x7f0a0015
            public const int auto = 2131361813;
            
            // aapt resource value: 0x7f0a00b3
            public const int badgeNum = 2131361971;
            
            // aapt resource value: 0x7f0a0025
            public const int beginning = 2131361829;
            
            // aapt resource value: 0x7f0a0144
            public const int bookingDate = 2131362116;
            
            // aapt resource value: 0x7f0a00d7
            public const int booking_detail_btn_cancel_job = 2131362007;
            
            // aapt resource value: 0x7f0a00d2
            public const int booking_detail_map_container = 2131362002;
            
            // aapt resource value: 0x7f0a00d8
            public const int bookingdetailfragment_progressbar = 2131362008;
            
            // aapt resource value: 0x7f0a00e3
            public const int bookingspagerfragment_tabpageindicator = 2131362019;
            
            // aapt resource value: 0x7f0a00e4
            public const int bookingspagerfragment_viewpager = 2131362020;
            
            // aapt resource value: 0x7f0a00ed
            public const int bookingsummaryfragment_fare_estimate_label_destination = 2131362029;
            
            // aapt resource value: 0x7f0a00e9
            public const int bookingsummaryfragment_fare_estimate_label_journeydate = 2131362025;
            
            // aapt resource value: 0x7f0a00e8
            public const int bookingsummaryfragment_fare_estimate_label_origin = 2131362024;
            
            // aapt resource value: 0x7f0a00e7
            public const int bookingsummaryfragment_fare_estimate_label_passengername = 2131362023;
            
            // aapt resource value: 0x7f0a00eb
            public const int bookingsummaryfragment_fare_estimate_label_text = 2131362027;
            
            // aapt resource value: 0x7f0a00ec
            public const int bookingsummaryfragment_fare_estimate_price_text = 2131362028;
            
            // aapt resource value: 0x7f0a00e5
            public const int bookingsummaryfragment_nosummarypanel = 2131362021;
            
            // aapt resource value: 0x7f0a00ef
            public const int bookingsummaryfragment_progressbar = 2131362031;
            
            // aapt resource value: 0x7f0a00ea
            public const int bookingsummaryfragment_summarypanel = 2131362026;
            
            // aapt resource value: 0x7f0a00e6
            public const int bookingsummaryfragment_terms = 2131362022;
            
            // aapt resource value: 0x7f0a0035
            public const int bottom = 2131361845;
            
            // aapt resource value: 0x7f0a00e2
            public const int btnBookCab = 2131362018;
            
            // aapt resource value: 0x7f0a00e1
            public const int btnCallNow = 2131362017;
            
            // aapt resource value: 0x7f0a0112
            public const int btnCancel = 2131362066;
            
            // aapt resource value: 0x7f0a008f
            public const int btnCancelBooking = 2131361935;
            
            // aapt resource value: 0x7f0a0114
            public const int btnConfirm = 2131362068;
            
            // aapt resource value: 0x7f0a00a6
            public const int btnConfirmCancel = 2131361958;
            
            // aapt resource value: 0x7f0a0186
            public const int btnConfirmRegister = 2131362182;
            
            // aapt resource value: 0x7f0a011e
            public const int btnDatePicker = 2131362078;
            
            // aapt resource value: 0x7f0a00b4
            public const int btnDeleteBooking = 2131361972;
            
            // aapt resource value: 0x7f0a0157
            public const int btnDismissView = 2131362135;
            
            // aapt resource value: 0x7f0a011d
            public const int btnImmediateTime = 2131362077;
            
            // aapt resource value: 0x7f0a00db
            public const int btnLocation = 2131362011;
            
            // aapt resource value: 0x7f0a0147
            public const int btnLogin = 2131362119;
            
            // aapt resource value: 0x7f0a0124
            public const int btnNoCancel = 2131362084;
            
            // aapt resource value: 0x7f0a009d
            public const int btnOk_StandardAlertModal = 2131361949;
            
            // aapt resource value: 0x7f0a0189
            public const int btnOk_StandardAlertModalOK = 2131362185;
            
            // aapt resource value: 0x7f0a0111
            public const int btnPassengerOnBoard = 2131362065;
            
            // aapt resource value: 0x7f0a0149
            public const int btnRegister = 2131362121;
            
            // aapt resource value: 0x7f0a018f
            public const int btnRegisterNow = 2131362191;
            
            // aapt resource value: 0x7f0a00b5
            public const int btnSelectBooking = 2131361973;
            
            // aapt resource value: 0x7f0a0190
            public const int btnSendReason = 2131362192;
            
            // aapt resource value: 0x7f0a00ee
            public const int btnTestFareService = 2131362030;
            
            // aapt resource value: 0x7f0a008e
            public const int btnUseDetails = 2131361934;
            
            // aapt resource value: 0x7f0a00f4
            public const int btn_Credits_BuyMoreCredits = 2131362036;
            
            // aapt resource value: 0x7f0a0191
            public const int buttonClosed = 2131362193;
            
            // aapt resource value: 0x7f0a0056
            public const int buttonPanel = 2131361878;
            
            // aapt resource value: 0x7f0a0159
            public const int cancel_action = 2131362137;
            
            // aapt resource value: 0x7f0a00f0
            public const int cancellation_street = 2131362032;
            
            // aapt resource value: 0x7f0a0036
            public const int center = 2131361846;
            
            // aapt resource value: 0x7f0a0037
            public const int center_horizontal = 2131361847;
            
            // aapt resource value: 0x7f0a0038
            public const int center_vertical = 2131361848;
            
            // aapt resource value: 0x7f0a0098
            public const int changePassword_etConfirmPassword = 2131361944;
            
            // aapt resource value: 0x7f0a0096
            public const int changePassword_etOldPassword = 2131361942;
            
            // aapt resource value: 0x7f0a0097
            public const int changePassword_etPassword = 2131361943;
            
            // aapt resource value: 0x7f0a0099
            public const int changePassword_submit = 2131361945;
            
            // aapt resource value: 0x7f0a0185
            public const int checkTerms = 2131362181;
            
            // aapt resource value: 0x7f0a0064
            public const int checkbox = 2131361892;
            
            // aapt resource value: 0x7f0a0192
            public const int chkTerms = 2131362194;
            
            // aapt resource value: 0x7f0a015f
            public const int chronometer = 2131362143;
            
            // aapt resource value: 0x7f0a003e
            public const int clip_horizontal = 2131361854;
            
            // aapt resource value: 0x7f0a003f
            public const int clip_vertical = 2131361855;
            
            // aapt resource value: 0x7f0a0029
            public const int collapseActionView = 2131361833;
            
            // aapt resource value: 0x7f0a014f
            public const int collapsing_toolbar = 2131362127;
            
            // aapt resource value: 0x7f0a0087
            public const int confirmAddress = 2131361927;
            
            // aapt resource value: 0x7f0a008a
            public const int confirmBadgeNum = 2131361930;
            
            // aapt resource value: 0x7f0a008d
            public const int confirmCabReg = 2131361933;
            
            // aapt resource value: 0x7f0a008c
            public const int confirmCabType = 2131361932;
            
            // aapt resource value: 0x7f0a010c
            public const int confirmContactNum = 2131362060;
            
            // aapt resource value: 0x7f0a0105
            public const int confirmDate = 2131362053;
            
            // aapt resource value: 0x7f0a0089
            public const int confirmDriverName = 2131361929;
            
            // aapt resource value: 0x7f0a010f
            public const int confirmNotes = 2131362063;
            
            // aapt resource value: 0x7f0a0109
            public const int confirmPassengerName = 2131362057;
            
            // aapt resource value: 0x7f0a005c
            public const int contentPanel = 2131361884;
            
            // aapt resource value: 0x7f0a00e0
            public const int countText = 2131362016;
            
            // aapt resource value: 0x7f0a0193
            public const int currentPasswordText = 2131362195;
            
            // aapt resource value: 0x7f0a0101
            public const int current_job_map_container = 2131362049;
            
            // aapt resource value: 0x7f0a0110
            public const int currentjob_action_panel = 2131362064;
            
            // aapt resource value: 0x7f0a00fe
            public const int currentjob_alert_panel = 2131362046;
            
            // aapt resource value: 0x7f0a0100
            public const int currentjob_cancellation_panel = 2131362048;
            
            // aapt resource value: 0x7f0a0113
            public const int currentjob_confirmation_action_panel = 2131362067;
            
            // aapt resource value: 0x7f0a00f9
            public const int currentjobcomplete_btn_complete = 2131362041;
            
            // aapt resource value: 0x7f0a00fa
            public const int currentjobcomponentfragment_circlepageindicator = 2131362042;
            
            // aapt resource value: 0x7f0a00fb
            public const int currentjobcomponentfragment_title = 2131362043;
            
            // aapt resource value: 0x7f0a00fc
            public const int currentjobcomponentfragment_viewpager = 2131362044;
            
            // aapt resource value: 0x7f0a00fd
            public const int currentjobfinaloverviewfragment_message_text = 2131362045;
            
            // aapt resource value: 0x7f0a0118
            public const int currentjobpaymentoptions_account_radiobutton = 2131362072;
            
            // aapt resource value: 0x7f0a0119
            public const int currentjobpaymentoptions_btn_continue = 2131362073;
            
            // aapt resource value: 0x7f0a0117
            public const int currentjobpaymentoptions_card_radiobutton = 2131362071;
            
            // aapt resource value: 0x7f0a0116
            public const int currentjobpaymentoptions_cash_radiobutton = 2131362070;
            
            // aapt resource value: 0x7f0a0115
            public const int currentjobpaymentoptions_radiogroup = 2131362069;
            
            // aapt resource value: 0x7f0a011b
            public const int currentjobwaypoints_btn_complete = 2131362075;
            
            // aapt resource value: 0x7f0a011a
            public const int currentjobwaypoints_recyclerView = 2131362074;
            
            // aapt resource value: 0x7f0a0062
            public const int custom = 2131361890;
            
            // aapt resource value: 0x7f0a0061
            public const int customPanel = 2131361889;
            
            // aapt resource value: 0x7f0a0016
            public const int dark = 2131361814;
            
            // aapt resource value: 0x7f0a011c
            public const int dateselectionfragment_selecteddate = 2131362076;
            
            // aapt resource value: 0x7f0a0194
            public const int ddlReferrals = 2131362196;
            
            // aapt resource value: 0x7f0a006a
            public const int decor_content_parent = 2131361898;
            
            // aapt resource value: 0x7f0a0052
            public const int default_activity_button = 2131361874;
            
            // aapt resource value: 0x7f0a00a4
            public const int design_menu_item_action_area = 2131361956;
            
            // aapt resource value: 0x7f0a00a3
            public const int design_menu_item_action_area_stub = 2131361955;
            
            // aapt resource value: 0x7f0a00a2
            public const int design_menu_item_text = 2131361954;
            
            // aapt resource value: 0x7f0a00a1
            public const int design_navigation_view = 2131361953;
            
            // aapt resource value: 0x7f0a001a
            public const int disableHome = 2131361818;
            
            // aapt resource value: 0x7f0a007e
            public const int dividerLine = 2131361918;
            
            // aapt resource value: 0x7f0a00c5
            public const int dragList = 2131361989;
            
            // aapt resource value: 0x7f0a014a
            public const int drawer_layout = 2131362122;
            
            // aapt resource value: 0x7f0a00a7
            public const int drawer_profile_header_frame = 2131361959;
            
            // aapt resource value: 0x7f0a00a8
            public const int drawer_profile_header_fullname_textview = 2131361960;
            
            // aapt resource value: 0x7f0a00a9
            public const int drawer_profile_header_role_textview = 2131361961;
            
            // aapt resource value: 0x7f0a0195
            public const int driverCommissionEarnt = 2131362197;
            
            // aapt resource value: 0x7f0a00b1
            public const int driverName = 2131361969;
            
            // aapt resource value: 0x7f0a0121
            public const int dutySwitchOperator = 2131362081;
            
            // aapt resource value: 0x7f0a00af
            public const int editProfile_Submit = 2131361967;
            
            // aapt resource value: 0x7f0a00ae
            public const int editProfile_etMobile = 2131361966;
            
            // aapt resource value: 0x7f0a00aa
            public const int editProfile_etName = 2131361962;
            
            // aapt resource value: 0x7f0a00ad
            public const int editProfile_etPostcode = 2131361965;
            
            // aapt resource value: 0x7f0a00ab
            public const int editProfile_etStreet = 2131361963;
            
            // aapt resource value: 0x7f0a00ac
            public const int editProfile_etTown = 2131361964;
            
            // aapt resource value: 0x7f0a00dd
            public const int editTextCounty = 2131362013;
            
            // aapt resource value: 0x7f0a00df
            public const int editTextNotes = 2131362015;
            
            // aapt resource value: 0x7f0a00d9
            public const int editTextNumber = 2131362009;
            
            // aapt resource value: 0x7f0a00de
            public const int editTextPostcode = 2131362014;
            
            // aapt resource value: 0x7f0a0123
            public const int editTextReason = 2131362083;
            
            // aapt resource value: 0x7f0a00da
            public const int editTextStreet = 2131362010;
            
            // aapt resource value: 0x7f0a00dc
            public const int editTextTown = 2131362012;
            
            // aapt resource value: 0x7f0a006e
            public const int edit_query = 2131361902;
            
            // aapt resource value: 0x7f0a0125
            public const int empty = 2131362085;
            
            // aapt resource value: 0x7f0a0026
            public const int end = 2131361830;
            
            // aapt resource value: 0x7f0a0164
            public const int end_padder = 2131362148;
            
            // aapt resource value: 0x7f0a002e
            public const int enterAlways = 2131361838;
            
            // aapt resource value: 0x7f0a002f
            public const int enterAlwaysCollapsed = 2131361839;
            
            // aapt resource value: 0x7f0a0196
            public const int etAddress = 2131362198;
            
            // aapt resource value: 0x7f0a0181
            public const int etConfirmPassword = 2131362177;
            
            // aapt resource value: 0x7f0a017f
            public const int etEmail = 2131362175;
            
            // aapt resource value: 0x7f0a017e
            public const int etMobile = 2131362174;
            
            // aapt resource value: 0x7f0a017a
            public const int etName = 2131362170;
            
            // aapt resource value: 0x7f0a0180
            public const int etPassword = 2131362176;
            
            // aapt resource value: 0x7f0a017d
            public const int etPostcode = 2131362173;
            
            // aapt resource value: 0x7f0a00a5
            public const int etReason = 2131361957;
            
            // aapt resource value: 0x7f0a0197
            public const int etRef = 2131362199;
            
            // aapt resource value: 0x7f0a0182
            public const int etReferralCode = 2131362178;
            
            // aapt resource value: 0x7f0a0198
            public const int etRegPassword = 2131362200;
            
            // aapt resource value: 0x7f0a017b
            public const int etStreet = 2131362171;
            
            // aapt resource value: 0x7f0a017c
            public const int etTown = 2131362172;
            
            // aapt resource value: 0x7f0a0030
            public const int exitUntilCollapsed = 2131361840;
            
            // aapt resource value: 0x7f0a0050
            public const int expand_activities_button = 2131361872;
            
            // aapt resource value: 0x7f0a0063
            public const int expanded_menu = 2131361891;
            
            // aapt resource value: 0x7f0a013e
            public const int f_recentnotificationsfragmentlistitem_text1 = 2131362110;
            
            // aapt resource value: 0x7f0a013f
            public const int f_recentnotificationsfragmentlistitem_text2 = 2131362111;
            
            // aapt resource value: 0x7f0a00c8
            public const int fab_add_destination_address = 2131361992;
            
            // aapt resource value: 0x7f0a00f8
            public const int fareprice_currentjobcompletefragment = 2131362040;
            
            // aapt resource value: 0x7f0a0040
            public const int fill = 2131361856;
            
            // aapt resource value: 0x7f0a0041
            public const int fill_horizontal = 2131361857;
            
            // aapt resource value: 0x7f0a0039
            public const int fill_vertical = 2131361849;
            
            // aapt resource value: 0x7f0a0043
            public const int @fixed = 2131361859;
            
            // aapt resource value: 0x7f0a0148
            public const int forgotPassLink = 2131362120;
            
            // aapt resource value: 0x7f0a014b
            public const int fragment_container = 2131362123;
            
            // aapt resource value: 0x7f0a0199
            public const int frm_main = 2131362201;
            
            // aapt resource value: 0x7f0a019a
            public const int fullNameText = 2131362202;
            
            // aapt resource value: 0x7f0a0005
            public const int home = 2131361797;
            
            // aapt resource value: 0x7f0a001b
            public const int homeAsUp = 2131361819;
            
            // aapt resource value: 0x7f0a0045
            public const int horizontal = 2131361861;
            
            // aapt resource value: 0x7f0a000b
            public const int hybrid = 2131361803;
            
            // aapt resource value: 0x7f0a0054
            public const int icon = 2131361876;
            
            // aapt resource value: 0x7f0a0085
            public const int iconPin = 2131361925;
            
            // aapt resource value: 0x7f0a0012
            public const int icon_only = 2131361810;
            
            // aapt resource value: 0x7f0a002a
            public const int ifRoom = 2131361834;
            
            // aapt resource value: 0x7f0a0051
            public const int image = 2131361873;
            
            // aapt resource value: 0x7f0a00cf
            public const int imageView1 = 2131361999;
            
            // aapt resource value: 0x7f0a0092
            public const int indicator = 2131361938;
            
            // aapt resource value: 0x7f0a0163
            public const int info = 2131362147;
            
            // aapt resource value: 0x7f0a0165
            public const int item_subtitle = 2131362149;
            
            // aapt resource value: 0x7f0a0166
            public const int item_title = 2131362150;
            
            // aapt resource value: 0x7f0a0000
            public const int item_touch_helper_previous_elevation = 2131361792;
            
            // aapt resource value: 0x7f0a0122
            public const int job_booking_viewpager = 2131362082;
            
            // aapt resource value: 0x7f0a011f
            public const int job_booking_viewpager_circlepageindicator = 2131362079;
            
            // aapt resource value: 0x7f0a0120
            public const int jobbookingfragment_Title = 2131362080;
            
            // aapt resource value: 0x7f0a0127
            public const int jobhistory_progressbar = 2131362087;
            
            // aapt resource value: 0x7f0a0126
            public const int jobhistoryfragment_expandablelistview = 2131362086;
            
            // aapt resource value: 0x7f0a003a
            public const int left = 2131361850;
            
            // aapt resource value: 0x7f0a014d
            public const int left_drawer = 2131362125;
            
            // aapt resource value: 0x7f0a0017
            public const int light = 2131361815;
            
            // aapt resource value: 0x7f0a0143
            public const int linLayout1 = 2131362115;
            
            // aapt resource value: 0x7f0a0142
            public const int linLayout2 = 2131362114;
            
            // aapt resource value: 0x7f0a015d
            public const int line1 = 2131362141;
            
            // aapt resource value: 0x7f0a0161
            public const int line3 = 2131362145;
            
            // aapt resource value: 0x7f0a009c
            public const int linearLayout1 = 2131361948;
            
            // aapt resource value: 0x7f0a00d3
            public const int linearLayout2 = 2131362003;
            
            // aapt resource value: 0x7f0a0018
            public const int listMode = 2131361816;
            
            // aapt resource value: 0x7f0a0053
            public const int list_item = 2131361875;
            
            // aapt resource value: 0x7f0a00f7
            public const int loading_spinner = 2131362039;
            
            // aapt resource value: 0x7f0a0086
            public const int locLabel = 2131361926;
            
            // aapt resource value: 0x7f0a0140
            public const int location_icon = 2131362112;
            
            // aapt resource value: 0x7f0a00f6
            public const int lv_Credits = 2131362038;
            
            // aapt resource value: 0x7f0a014c
            public const int mainlayout_progressbar = 2131362124;
            
            // aapt resource value: 0x7f0a0150
            public const int mainlayoutdrawer_headerimage = 2131362128;
            
            // aapt resource value: 0x7f0a019b
            public const int mapOne = 2131362203;
            
            // aapt resource value: 0x7f0a0084
            public const int map_container = 2131361924;
            
            // aapt resource value: 0x7f0a015b
            public const int media_actions = 2131362139;
            
            // aapt resource value: 0x7f0a0156
            public const int menu_edit_password = 2131362134;
            
            // aapt resource value: 0x7f0a0155
            public const int menu_edit_profile = 2131362133;
            
            // aapt resource value: 0x7f0a0154
            public const int menu_logout = 2131362132;
            
            // aapt resource value: 0x7f0a0027
            public const int middle = 2131361831;
            
            // aapt resource value: 0x7f0a0042
            public const int mini = 2131361858;
            
            // aapt resource value: 0x7f0a019c
            public const int mobileNumberText = 2131362204;
            
            // aapt resource value: 0x7f0a019d
            public const int modalHeader = 2131362205;
            
            // aapt resource value: 0x7f0a019e
            public const int modalMessage = 2131362206;
            
            // aapt resource value: 0x7f0a0020
            public const int multiply = 2131361824;
            
            // aapt resource value: 0x7f0a018a
            public const int nav_book_cab = 2131362186;
            
            // aapt resource value: 0x7f0a018b
            public const int nav_bookings = 2131362187;
            
            // aapt resource value: 0x7f0a019f
            public const int nav_map = 2131362207;
            
            // aapt resource value: 0x7f0a018c
            public const int nav_payment_method = 2131362188;
            
            // aapt resource value: 0x7f0a018d
            public const int nav_sub_change_password = 2131362189;
            
            // aapt resource value: 0x7f0a018e
            public const int nav_sub_logout = 2131362190;
            
            // aapt resource value: 0x7f0a0153
            public const int nav_view = 2131362131;
            
            // aapt resource value: 0x7f0a00a0
            public const int navigation_header_container = 2131361952;
            
            // aapt resource value: 0x7f0a002b
            public const int never = 2131361835;
            
            // aapt resource value: 0x7f0a01a0
            public const int newPasswordText = 2131362208;
            
            // aapt resource value: 0x7f0a000c
            public const int none = 2131361804;
            
            // aapt resource value: 0x7f0a000d
            public const int normal = 2131361805;
            
            // aapt resource value: 0x7f0a008b
            public const int notesLayout1 = 2131361931;
            
            // aapt resource value: 0x7f0a0093
            public const int pager = 2131361939;
            
            // aapt resource value: 0x7f0a0033
            public const int parallax = 2131361843;
            
            // aapt resource value: 0x7f0a0058
            public const int parentPanel = 2131361880;
            
            // aapt resource value: 0x7f0a012c
            public const int passwordmanager_btnsubmit = 2131362092;
            
            // aapt resource value: 0x7f0a0129
            public const int passwordmanager_etPassword = 2131362089;
            
            // aapt resource value: 0x7f0a0128
            public const int passwordmanager_oldpassword = 2131362088;
            
            // aapt resource value: 0x7f0a012a
            public const int passwordmanager_password = 2131362090;
            
            // aapt resource value: 0x7f0a012b
            public const int passwordmanager_password2 = 2131362091;
            
            // aapt resource value: 0x7f0a012d
            public const int passwordmanager_progressbar = 2131362093;
            
            // aapt resource value: 0x7f0a012f
            public const int paymentcardsetup_progressbar = 2131362095;
            
            // aapt resource value: 0x7f0a0132
            public const int paymentoptions_btn_account = 2131362098;
            
            // aapt resource value: 0x7f0a0131
            public const int paymentoptions_btn_card = 2131362097;
            
            // aapt resource value: 0x7f0a0130
            public const int paymentoptions_btn_cash = 2131362096;
            
            // aapt resource value: 0x7f0a0133
            public const int paymenttaken_message = 2131362099;
            
            // aapt resource value: 0x7f0a0169
            public const int pendingbookingsadapteritem_btn_cancel = 2131362153;
            
            // aapt resource value: 0x7f0a0167
            public const int pendingbookingsadapteritem_textline1 = 2131362151;
            
            // aapt resource value: 0x7f0a0168
            public const int pendingbookingsadapteritem_textline2 = 2131362152;
            
            // aapt resource value: 0x7f0a0134
            public const int pendingbookingsfragment_listView = 2131362100;
            
            // aapt resource value: 0x7f0a0136
            public const int pendingbookingsfragment_noitems = 2131362102;
            
            // aapt resource value: 0x7f0a0135
            public const int pendingbookingsfragment_progressbar = 2131362101;
            
            // aapt resource value: 0x7f0a0088
            public const int personLayout1 = 2131361928;
            
            // aapt resource value: 0x7f0a0138
            public const int personaldetails_mobile = 2131362104;
            
            // aapt resource value: 0x7f0a0137
            public const int personaldetails_name = 2131362103;
            
            // aapt resource value: 0x7f0a0034
            public const int pin = 2131361844;
            
            // aapt resource value: 0x7f0a016c
            public const int place_autocomplete_clear_button = 2131362156;
            
            // aapt resource value: 0x7f0a016e
            public const int place_autocomplete_powered_by_google = 2131362158;
            
            // aapt resource value: 0x7f0a0170
            public const int place_autocomplete_prediction_primary_text = 2131362160;
            
            // aapt resource value: 0x7f0a0171
            public const int place_autocomplete_prediction_secondary_text = 2131362161;
            
            // aapt resource value: 0x7f0a016f
            public const int place_autocomplete_progress = 2131362159;
            
            // aapt resource value: 0x7f0a016a
            public const int place_autocomplete_search_button = 2131362154;
            
            // aapt resource value: 0x7f0a016b
            public const int place_autocomplete_search_input = 2131362155;
            
            // aapt resource value: 0x7f0a016d
            public const int place_autocomplete_separator = 2131362157;
            
            // aapt resource value: 0x7f0a0139
            public const int profilefragment_progressbar = 2131362105;
            
            // aapt resource value: 0x7f0a01a1
            public const int progress_bar = 2131362209;
            
            // aapt resource value: 0x7f0a0006
            public const int progress_circular = 2131361798;
            
            // aapt resource value: 0x7f0a0007
            public const int progress_horizontal = 2131361799;
            
            // aapt resource value: 0x7f0a0066
            public const int radio = 2131361894;
            
            // aapt resource value: 0x7f0a013a
            public const int recentbookings_expandablelistview = 2131362106;
            
            // aapt resource value: 0x7f0a013b
            public const int recentbookings_progressbar = 2131362107;
            
            // aapt resource value: 0x7f0a0175
            public const int recentbookingsexpandable_badgenumber = 2131362165;
            
            // aapt resource value: 0x7f0a0179
            public const int recentbookingsexpandable_bookingDate = 2131362169;
            
            // aapt resource value: 0x7f0a0176
            public const int recentbookingsexpandable_btnselectbooking = 2131362166;
            
            // aapt resource value: 0x7f0a0172
            public const int recentbookingsexpandable_detailsarea = 2131362162;
            
            // aapt resource value: 0x7f0a0173
            public const int recentbookingsexpandable_drivername = 2131362163;
            
            // aapt resource value: 0x7f0a0177
            public const int recentbookingsexpandable_icon = 2131362167;
            
            // aapt resource value: 0x7f0a0174
            public const int recentbookingsexpandable_regnumber = 2131362164;
            
            // aapt resource value: 0x7f0a0178
            public const int recentbookingsexpandable_streetname = 2131362168;
            
            // aapt resource value: 0x7f0a013c
            public const int recentnotifications_listview = 2131362108;
            
            // aapt resource value: 0x7f0a013d
            public const int recentnotifications_progressbar = 2131362109;
            
            // aapt resource value: 0x7f0a00b2
            public const int regNumber = 2131361970;
            
            // aapt resource value: 0x7f0a01a2
            public const int repeatNewPasswordText = 2131362210;
            
            // aapt resource value: 0x7f0a003b
            public const int right = 2131361851;
            
            // aapt resource value: 0x7f0a0090
            public const int sample_main_layout = 2131361936;
            
            // aapt resource value: 0x7f0a000e
            public const int satellite = 2131361806;
            
            // aapt resource value: 0x7f0a0021
            public const int screen = 2131361825;
            
            // aapt resource value: 0x7f0a0031
            public const int scroll = 2131361841;
            
            // aapt resource value: 0x7f0a0060
            public const int scrollIndicatorDown = 2131361888;
            
            // aapt resource value: 0x7f0a005d
            public const int scrollIndicatorUp = 2131361885;
            
            // aapt resource value: 0x7f0a005e
            public const int scrollView = 2131361886;
            
            // aapt resource value: 0x7f0a0095
            public const int scrollView1 = 2131361941;
            
            // aapt resource value: 0x7f0a0044
            public const int scrollable = 2131361860;
            
            // aapt resource value: 0x7f0a0070
            public const int search_badge = 2131361904;
            
            // aapt resource value: 0x7f0a006f
            public const int search_bar = 2131361903;
            
            // aapt resource value: 0x7f0a0071
            public const int search_button = 2131361905;
            
            // aapt resource value: 0x7f0a0076
            public const int search_close_btn = 2131361910;
            
            // aapt resource value: 0x7f0a0072
            public const int search_edit_frame = 2131361906;
            
            // aapt resource value: 0x7f0a0078
            public const int search_go_btn = 2131361912;
            
            // aapt resource value: 0x7f0a0073
            public const int search_mag_icon = 2131361907;
            
            // aapt resource value: 0x7f0a0074
            public const int search_plate = 2131361908;
            
            // aapt resource value: 0x7f0a0075
            public const int search_src_text = 2131361909;
            
            // aapt resource value: 0x7f0a0079
            public const int search_voice_btn = 2131361913;
            
            // aapt resource value: 0x7f0a007a
            public const int select_dialog_listview = 2131361914;
            
            // aapt resource value: 0x7f0a0065
            public const int shortcut = 2131361893;
            
            // aapt resource value: 0x7f0a001c
            public const int showCustom = 2131361820;
            
            // aapt resource value: 0x7f0a001d
            public const int showHome = 2131361821;
            
            // aapt resource value: 0x7f0a001e
            public const int showTitle = 2131361822;
            
            // aapt resource value: 0x7f0a009f
            public const int snackbar_action = 2131361951;
            
            // aapt resource value: 0x7f0a009e
            public const int snackbar_text = 2131361950;
            
            // aapt resource value: 0x7f0a0032
            public const int snap = 2131361842;
            
            // aapt resource value: 0x7f0a0057
            public const int spacer = 2131361879;
            
            // aapt resource value: 0x7f0a0183
            public const int spinnerReferral = 2131362179;
            
            // aapt resource value: 0x7f0a0008
            public const int split_action_bar = 2131361800;
            
            // aapt resource value: 0x7f0a0022
            public const int src_atop = 2131361826;
            
            // aapt resource value: 0x7f0a0023
            public const int src_in = 2131361827;
            
            // aapt resource value: 0x7f0a0024
            public const int src_over = 2131361828;
            
            // aapt resource value: 0x7f0a0013
            public const int standard = 2131361811;
            
            // aapt resource value: 0x7f0a003c
            public const int start = 2131361852;
            
            // aapt resource value: 0x7f0a015a
            public const int status_bar_latest_event_content = 2131362138;
            
            // aapt resource value: 0x7f0a0141
            public const int streetName = 2131362113;
            
            // aapt resource value: 0x7f0a01a3
            public const int streetText = 2131362211;
            
            // aapt resource value: 0x7f0a01a4
            public const int submitChangePasswordButton = 2131362212;
            
            // aapt resource value: 0x7f0a01a5
            public const int submitEditProfileButton = 2131362213;
            
            // aapt resource value: 0x7f0a0077
            public const int submit_area = 2131361911;
            
            // aapt resource value: 0x7f0a0019
            public const int tabMode = 2131361817;
            
            // aapt resource value: 0x7f0a00f1
            public const int tableLayout1 = 2131362033;
            
            // aapt resource value: 0x7f0a00f2
            public const int tableRow1 = 2131362034;
            
            // aapt resource value: 0x7f0a010a
            public const int tableRow2 = 2131362058;
            
            // aapt resource value: 0x7f0a0102
            public const int tableRow3 = 2131362050;
            
            // aapt resource value: 0x7f0a0104
            public const int tableRow4 = 2131362052;
            
            // aapt resource value: 0x7f0a0106
            public const int tableRow5 = 2131362054;
            
            // aapt resource value: 0x7f0a0107
            public const int tableRow6 = 2131362055;
            
            // aapt resource value: 0x7f0a0108
            public const int tableRow7 = 2131362056;
            
            // aapt resource value: 0x7f0a010b
            public const int tableRow8 = 2131362059;
            
            // aapt resource value: 0x7f0a010e
            public const int tableRow9 = 2131362062;
            
            // aapt resource value: 0x7f0a010d
            public const int table_row_notes = 2131362061;
            
            // aapt resource value: 0x7f0a0145
            public const int tbEmail = 2131362117;
            
            // aapt resource value: 0x7f0a0146
            public const int tbPassword = 2131362118;
            
            // aapt resource value: 0x7f0a000f
            public const int terrain = 2131361807;
            
            // aapt resource value: 0x7f0a0162
            public const int text = 2131362146;
            
            // aapt resource value: 0x7f0a0160
            public const int text2 = 2131362144;
            
            // aapt resource value: 0x7f0a005f
            public const int textSpacerNoButtons = 2131361887;
            
            // aapt resource value: 0x7f0a00b6
            public const int textView1 = 2131361974;
            
            // aapt resource value: 0x7f0a0103
            public const int textView11 = 2131362051;
            
            // aapt resource value: 0x7f0a00d4
            public const int textView2 = 2131362004;
            
            // aapt resource value: 0x7f0a00d5
            public const int textView3 = 2131362005;
            
            // aapt resource value: 0x7f0a00d6
            public const int textView4 = 2131362006;
            
            // aapt resource value: 0x7f0a00ff
            public const int textView5 = 2131362047;
            
            // aapt resource value: 0x7f0a015e
            public const int time = 2131362142;
            
            // aapt resource value: 0x7f0a0055
            public const int title = 2131361877;
            
            // aapt resource value: 0x7f0a005a
            public const int title_template = 2131361882;
            
            // aapt resource value: 0x7f0a0091
            public const int toolbar = 2131361937;
            
            // aapt resource value: 0x7f0a0151
            public const int toolbar_nav = 2131362129;
            
            // aapt resource value: 0x7f0a0152
            public const int toolbar_nav_title = 2131362130;
            
            // aapt resource value: 0x7f0a01a6
            public const int toolbar_title = 2131362214;
            
            // aapt resource value: 0x7f0a003d
            public const int top = 2131361853;
            
            // aapt resource value: 0x7f0a0059
            public const int topPanel = 2131361881;
            
            // aapt resource value: 0x7f0a01a7
            public const int townText = 2131362215;
            
            // aapt resource value: 0x7f0a0047
            public const int triangle = 2131361863;
            
            // aapt resource value: 0x7f0a00f5
            public const int tvCredits_TotalContributions = 2131362037;
            
            // aapt resource value: 0x7f0a00f3
            public const int tvCredits_TotalCredits = 2131362035;
            
            // aapt resource value: 0x7f0a00ca
            public const int tv_alfc_address_1 = 2131361994;
            
            // aapt resource value: 0x7f0a00cb
            public const int tv_alfc_address_2 = 2131361995;
            
            // aapt resource value: 0x7f0a00c9
            public const int tv_alfc_building_id = 2131361993;
            
            // aapt resource value: 0x7f0a00cc
            public const int tv_alfc_city = 2131361996;
            
            // aapt resource value: 0x7f0a00cd
            public const int tv_alfc_county = 2131361997;
            
            // aapt resource value: 0x7f0a00ce
            public const int tv_alfc_postcode = 2131361998;
            
            // aapt resource value: 0x7f0a00d1
            public const int tv_alfg_address_1 = 2131362001;
            
            // aapt resource value: 0x7f0a00d0
            public const int tv_alfg_building_id = 2131362000;
            
            // aapt resource value: 0x7f0a0184
            public const int tv_termsConditions = 2131362180;
            
            // aapt resource value: 0x7f0a00b0
            public const int txtCommission = 2131361968;
            
            // aapt resource value: 0x7f0a01a8
            public const int txtEnterPassword = 2131362216;
            
            // aapt resource value: 0x7f0a01a9
            public const int txtEnterUsername = 2131362217;
            
            // aapt resource value: 0x7f0a01aa
            public const int txtForgotPassword = 2131362218;
            
            // aapt resource value: 0x7f0a009a
            public const int txtHeader_StandardAlertModal = 2131361946;
            
            // aapt resource value: 0x7f0a0187
            public const int txtHeader_StandardAlertModalOk = 2131362183;
            
            // aapt resource value: 0x7f0a009b
            public const int txtMessage_StandardAlertModal = 2131361947;
            
            // aapt resource value: 0x7f0a0188
            public const int txtMessage_StandardAlertModalOk = 2131362184;
            
            // aapt resource value: 0x7f0a01ab
            public const int txtName = 2131362219;
            
            // aapt resource value: 0x7f0a01ac
            public const int txtPickUp = 2131362220;
            
            // aapt resource value: 0x7f0a01ad
            public const int txtPlate = 2131362221;
            
            // aapt resource value: 0x7f0a01ae
            public const int txtReasonReason = 2131362222;
            
            // aapt resource value: 0x7f0a01af
            public const int txtTermsAndConditions = 2131362223;
            
            // aapt resource value: 0x7f0a01b0
            public const int txtVehicle = 2131362224;
            
            // aapt resource value: 0x7f0a01b1
            public const int txtVehicleReg = 2131362225;
            
            // aapt resource value: 0x7f0a0048
            public const int underline = 2131361864;
            
            // aapt resource value: 0x7f0a0009
            public const int up = 2131361801;
            
            // aapt resource value: 0x7f0a001f
            public const int useLogo = 2131361823;
            
            // aapt resource value: 0x7f0a0046
            public const int vertical = 2131361862;
            
            // aapt resource value: 0x7f0a000a
            public const int view_offset_helper = 2131361802;
            
            // aapt resource value: 0x7f0a012e
            public const int webview = 2131362094;
            
            // aapt resource value: 0x7f0a0014
            public const int wide = 2131361812;
            
            // aapt resource value: 0x7f0a002c
            public const int withText = 2131361836;
            
            // aapt resource value: 0x7f0a002d
            public const int wrap_content = 2131361837;
            
            // aapt resource value: 0x7f0a01b2
            public const int zipText = 2131362226;
            
            static Id() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
        
        public class Integer {
            
            // aapt resource value: 0x7f090002
            public const int abc_config_activityDefaultDur = 2131296258;
            
            // aapt resource value: 0x7f090003
            public const int abc_config_activityShortDur = 2131296259;
            
            // aapt resource value: 0x7f090001
            public const int abc_max_action_buttons = 2131296257;
            
            // aapt resource value: 0x7f090004
            public const int cancel_button_image_alpha = 2131296260;
            
            // aapt resource value: 0x7f090007
            public const int default_circle_indicator_orientation = 2131296263;
            
            // aapt resource value: 0x7f090008
            public const int default_title_indicator_footer_indicator_style = 2131296264;
            
            // aapt resource value: 0x7f090006
            public const int design_snackbar_text_max_lines = 2131296262;
            
            // aapt resource value: 0x7f090000
            public const int google_play_services_version = 2131296256;
            
            // aapt resource value: 0x7f090005
            public const int status_bar_notification_info_maxnum = 2131296261;
            
            static Integer() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Integer() {
            }
        }
        
        public class Layout {
            
            // aapt resource value: 0x7f030072
            public const int AppInit = 2130903154;
            
            // aapt resource value: 0x7f030073
            public const int BookingActivity = 2130903155;
            
            // aapt resource value: 0x7f030074
            public const int CancelBookingLayout = 2130903156;
            
            // aapt resource value: 0x7f030075
            public const int ChangePasswordForm = 2130903157;
            
            // aapt resource value: 0x7f030076
            public const int ConfirmationModal = 2130903158;
            
            // aapt resource value: 0x7f030077
            public const int EditProfileFormLayout = 2130903159;
            
            // aapt resource value: 0x7f030078
            public const int RegisterActivity = 2130903160;
            
            // aapt resource value: 0x7f030000
            public const int a_waypointviewholder = 2130903040;
            
            // aapt resource value: 0x7f030001
            public const int abc_action_bar_title_item = 2130903041;
            
            // aapt resource value: 0x7f030002
            public const int abc_action_bar_up_container = 2130903042;
            
            // aapt resource value: 0x7f030003
            public const int abc_action_bar_view_list_nav_layout = 2130903043;
            
            // aapt resource value: 0x7f030004
            public const int abc_action_menu_item_layout = 2130903044;
            
            // aapt resource value: 0x7f030005
            public const int abc_action_menu_layout = 2130903045;
            
            // aapt resource value: 0x7f030006
            public const int abc_action_mode_bar = 2130903046;
            
            // aapt resource value: 0x7f030007
            public const int abc_action_mode_close_item_material = 2130903047;
            
            // aapt resource value: 0x7f030008
            public const int abc_activity_chooser_view = 2130903048;
            
            // aapt resource value: 0x7f030009
            public const int abc_activity_chooser_view_list_item = 2130903049;
            
            // aapt resource value: 0x7f03000a
            public const int abc_alert_dialog_button_bar_material = 2130903050;
            
            // aapt resource value: 0x7f03000b
            public const int abc_alert_dialog_material = 2130903051;
            
            // aapt resource value: 0x7f03000c
            public const int abc_dialog_title_material = 2130903052;
            
            // aapt resource value: 0x7f03000d
            public const int abc_expanded_menu_layout = 2130903053;
            
            // aapt resource value: 0x7f03000e
            public const int abc_list_menu_item_checkbox = 2130903054;
            
            // aapt resource value: 0x7f03000f
            public const int abc_list_menu_item_icon = 2130903055;
            
            // aapt resource value: 0x7f030010
            public const int abc_list_menu_item_layout = 2130903056;
            
            // aapt resource value: 0x7f030011
            public const int abc_list_menu_item_radio = 2130903057;
            
            // aapt resource value: 0x7f030012
            public const int abc_popup_menu_item_layout = 2130903058;
            
            // aapt resource value: 0x7f030013
            public const int abc_screen_content_include = 2130903059;
            
            // aapt resource value: 0x7f030014
            public const int abc_screen_simple = 2130903060;
            
            // aapt resource value: 0x7f030015
            public const int abc_screen_simple_overlay_action_mode = 2130903061;
            
            // aapt resource value: 0x7f030016
            public const int abc_screen_toolbar = 2130903062;
            
            // aapt resource value: 0x7f030017
            public const int abc_search_dropdown_item_icons_2line = 2130903063;
            
            // aapt resource value: 0x7f030018
            public const int abc_search_view = 2130903064;
            
            // aapt resource value: 0x7f030019
            public const int abc_select_dialog_material = 2130903065;
            
            // aapt resource value: 0x7f030079
            public const int activity_main = 2130903161;
            
            // aapt resource value: 0x7f03001a
            public const int ad_expandable_list_item_detail = 2130903066;
            
            // aapt resource value: 0x7f03001b
            public const int ad_expandable_list_item_select = 2130903067;
            
            // aapt resource value: 0x7f03001c
            public const int BookingConfirmation = 2130903068;
            
            // aapt resource value: 0x7f03001d
            public const int BookingLayout = 2130903069;
            
            // aapt resource value: 0x7f03001e
            public const int cabgoprogressbar = 2130903070;
            
            // aapt resource value: 0x7f03001f
            public const int ChangePassword = 2130903071;
            
            // aapt resource value: 0x7f030020
            public const int Common_StandardAlertModal = 2130903072;
            
            // aapt resource value: 0x7f030021
            public const int CustomerApp_StandardAlertModal = 2130903073;
            
            // aapt resource value: 0x7f030022
            public const int design_layout_snackbar = 2130903074;
            
            // aapt resource value: 0x7f030023
            public const int design_layout_snackbar_include = 2130903075;
            
            // aapt resource value: 0x7f030024
            public const int design_layout_tab_icon = 2130903076;
            
            // aapt resource value: 0x7f030025
            public const int design_layout_tab_text = 2130903077;
            
            // aapt resource value: 0x7f030026
            public const int design_menu_item_action_area = 2130903078;
            
            // aapt resource value: 0x7f030027
            public const int design_navigation_item = 2130903079;
            
            // aapt resource value: 0x7f030028
            public const int design_navigation_item_header = 2130903080;
            
            // aapt resource value: 0x7f030029
            public const int design_navigation_item_separator = 2130903081;
            
            // aapt resource value: 0x7f03002a
            public const int design_navigation_item_subheader = 2130903082;
            
            // aapt resource value: 0x7f03002b
            public const int design_navigation_menu = 2130903083;
            
            // aapt resource value: 0x7f03002c
            public const int design_navigation_menu_item = 2130903084;
            
            // aapt resource value: 0x7f03002d
            public const int dialog_reason = 2130903085;
            
            // aapt resource value: 0x7f03002e
            public const int drawer_profile_header = 2130903086;
            
            // aapt resource value: 0x7f03002f
            public const int EditProfile = 2130903087;
            
            // aapt resource value: 0x7f030030
            public const int ExpandedListItem = 2130903088;
            
            // aapt resource value: 0x7f030031
            public const int ExpandedListItemSelect = 2130903089;
            
            // aapt resource value: 0x7f030032
            public const int f_aboutfragment = 2130903090;
            
            // aapt resource value: 0x7f030033
            public const int f_addressfragment = 2130903091;
            
            // aapt resource value: 0x7f030034
            public const int f_addresslistdialogfragment = 2130903092;
            
            // aapt resource value: 0x7f030035
            public const int f_addresslistfragment = 2130903093;
            
            // aapt resource value: 0x7f030036
            public const int f_alfc_adresslistfragmentchild = 2130903094;
            
            // aapt resource value: 0x7f030037
            public const int f_alfg_addresslistfragmentgroup = 2130903095;
            
            // aapt resource value: 0x7f030038
            public const int f_bookingdetailfragment = 2130903096;
            
            // aapt resource value: 0x7f030039
            public const int F_BookingForm = 2130903097;
            
            // aapt resource value: 0x7f03003a
            public const int f_bookingspagerfragment = 2130903098;
            
            // aapt resource value: 0x7f03003b
            public const int f_bookingsummaryfragment = 2130903099;
            
            // aapt resource value: 0x7f03003c
            public const int f_cancellation = 2130903100;
            
            // aapt resource value: 0x7f03003d
            public const int f_creditsfragment = 2130903101;
            
            // aapt resource value: 0x7f03003e
            public const int f_currentjobcompletefragment = 2130903102;
            
            // aapt resource value: 0x7f03003f
            public const int f_currentjobcomponentfragment = 2130903103;
            
            // aapt resource value: 0x7f030040
            public const int f_currentjobfinaloverviewfragment = 2130903104;
            
            // aapt resource value: 0x7f030041
            public const int f_currentJobfragment = 2130903105;
            
            // aapt resource value: 0x7f030042
            public const int f_currentjobpaymentoptionsfragment = 2130903106;
            
            // aapt resource value: 0x7f030043
            public const int f_currentjobwaypointsfragment = 2130903107;
            
            // aapt resource value: 0x7f030044
            public const int f_dateselectionfragment = 2130903108;
            
            // aapt resource value: 0x7f030045
            public const int f_jobbookingfragment = 2130903109;
            
            // aapt resource value: 0x7f030046
            public const int f_jobcancellation = 2130903110;
            
            // aapt resource value: 0x7f030047
            public const int f_jobhistoryfragment = 2130903111;
            
            // aapt resource value: 0x7f030048
            public const int f_passwordmanagerfragment = 2130903112;
            
            // aapt resource value: 0x7f030049
            public const int f_paymentcardsetupfragment = 2130903113;
            
            // aapt resource value: 0x7f03004a
            public const int f_paymentoptionsfragment = 2130903114;
            
            // aapt resource value: 0x7f03004b
            public const int f_paymenttaken = 2130903115;
            
            // aapt resource value: 0x7f03004c
            public const int f_pendingbookingsfragment = 2130903116;
            
            // aapt resource value: 0x7f03004d
            public const int f_personaldetails = 2130903117;
            
            // aapt resource value: 0x7f03004e
            public const int f_profilefragment = 2130903118;
            
            // aapt resource value: 0x7f03004f
            public const int f_recentbookings = 2130903119;
            
            // aapt resource value: 0x7f030050
            public const int f_recentnotificationsfragment = 2130903120;
            
            // aapt resource value: 0x7f030051
            public const int f_recentnotificationsfragmentlistitem = 2130903121;
            
            // aapt resource value: 0x7f030052
            public const int InitialListViewItem = 2130903122;
            
            // aapt resource value: 0x7f030053
            public const int Login = 2130903123;
            
            // aapt resource value: 0x7f030054
            public const int LookingForCabs = 2130903124;
            
            // aapt resource value: 0x7f030055
            public const int MainLayout = 2130903125;
            
            // aapt resource value: 0x7f030056
            public const int MainLayoutDrawer = 2130903126;
            
            // aapt resource value: 0x7f030057
            public const int menu_bar = 2130903127;
            
            // aapt resource value: 0x7f030058
            public const int navigation_view_header = 2130903128;
            
            // aapt resource value: 0x7f030059
            public const int NoCabsAvailable = 2130903129;
            
            // aapt resource value: 0x7f03005a
            public const int notification_media_action = 2130903130;
            
            // aapt resource value: 0x7f03005b
            public const int notification_media_cancel_action = 2130903131;
            
            // aapt resource value: 0x7f03005c
            public const int notification_template_big_media = 2130903132;
            
            // aapt resource value: 0x7f03005d
            public const int notification_template_big_media_narrow = 2130903133;
            
            // aapt resource value: 0x7f03005e
            public const int notification_template_lines = 2130903134;
            
            // aapt resource value: 0x7f03005f
            public const int notification_template_media = 2130903135;
            
            // aapt resource value: 0x7f030060
            public const int notification_template_part_chronometer = 2130903136;
            
            // aapt resource value: 0x7f030061
            public const int notification_template_part_time = 2130903137;
            
            // aapt resource value: 0x7f030062
            public const int pager_item = 2130903138;
            
            // aapt resource value: 0x7f030063
            public const int PendingBookingsAdapterItem = 2130903139;
            
            // aapt resource value: 0x7f030064
            public const int place_autocomplete_fragment = 2130903140;
            
            // aapt resource value: 0x7f030065
            public const int place_autocomplete_item_powered_by_google = 2130903141;
            
            // aapt resource value: 0x7f030066
            public const int place_autocomplete_item_prediction = 2130903142;
            
            // aapt resource value: 0x7f030067
            public const int place_autocomplete_progress = 2130903143;
            
            // aapt resource value: 0x7f030068
            public const int RecentBookingsExpandableAdapterChildView = 2130903144;
            
            // aapt resource value: 0x7f030069
            public const int RecentBookingsExpandableAdapterGroupView = 2130903145;
            
            // aapt resource value: 0x7f03006a
            public const int Register = 2130903146;
            
            // aapt resource value: 0x7f03006b
            public const int select_dialog_item_material = 2130903147;
            
            // aapt resource value: 0x7f03006c
            public const int select_dialog_multichoice_material = 2130903148;
            
            // aapt resource value: 0x7f03006d
            public const int select_dialog_singlechoice_material = 2130903149;
            
            // aapt resource value: 0x7f03006e
            public const int SplashLayout = 2130903150;
            
            // aapt resource value: 0x7f03006f
            public const int standard_alert_modal_ok = 2130903151;
            
            // aapt resource value: 0x7f030070
            public const int support_simple_spinner_dropdown_item = 2130903152;
            
            // aapt resource value: 0x7f030071
            public const int vpi__tab = 2130903153;
            
            static Layout() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
        
        public class Menu {
            
            // aapt resource value: 0x7f0e0000
            public const int nav_menu = 2131623936;
            
            static Menu() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Menu() {
            }
        }
        
        public class Raw {
            
            // aapt resource value: 0x7f050003
            public const int car_horn = 2131034115;
            
            // aapt resource value: 0x7f050000
            public const int chord = 2131034112;
            
            // aapt resource value: 0x7f050001
            public const int horn = 2131034113;
            
            // aapt resource value: 0x7f050002
            public const int whistle = 2131034114;
            
            static Raw() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Raw() {
            }
        }
    }
}
#pragma warning restore 1591
