#pragma warning disable 1591

namespace TaldeLio.Android {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public class Resource {
        
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public static void UpdateIdValues() {
        }
        
        public class Attribute {
            
            static Attribute() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute() {
            }
        }
        
        public class Color {
            
            // aapt resource value: 0x7f040000
            public const int my_blue = 2130968576;
            
            // aapt resource value: 0x7f040001
            public const int my_blue_active = 2130968577;
            
            // aapt resource value: 0x7f040004
            public const int my_gray = 2130968580;
            
            // aapt resource value: 0x7f040002
            public const int my_green = 2130968578;
            
            // aapt resource value: 0x7f040003
            public const int my_purple = 2130968579;
            
            // aapt resource value: 0x7f040005
            public const int my_red = 2130968581;
            
            // aapt resource value: 0x7f040006
            public const int splash_background = 2130968582;
            
            static Color() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color() {
            }
        }
        
        public class Drawable {
            
            // aapt resource value: 0x7f020000
            public const int icon = 2130837504;
            
            // aapt resource value: 0x7f020001
            public const int login = 2130837505;
            
            // aapt resource value: 0x7f020002
            public const int logo = 2130837506;
            
            // aapt resource value: 0x7f020003
            public const int plus = 2130837507;
            
            // aapt resource value: 0x7f020004
            public const int splash_screen = 2130837508;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public class Id {
            
            // aapt resource value: 0x7f070022
            public const int addButton = 2131165218;
            
            // aapt resource value: 0x7f070033
            public const int barcode = 2131165235;
            
            // aapt resource value: 0x7f07003f
            public const int barcodeArrayList = 2131165247;
            
            // aapt resource value: 0x7f070023
            public const int barcodeArrayListView = 2131165219;
            
            // aapt resource value: 0x7f07003d
            public const int barcodeButton = 2131165245;
            
            // aapt resource value: 0x7f070014
            public const int barcodeCodeEditText = 2131165204;
            
            // aapt resource value: 0x7f070006
            public const int barcodeCountTextView = 2131165190;
            
            // aapt resource value: 0x7f070004
            public const int barcodeDescriptionTextView = 2131165188;
            
            // aapt resource value: 0x7f070009
            public const int barcodeManuallyEditText = 2131165193;
            
            // aapt resource value: 0x7f070003
            public const int barcodeNameTextView = 2131165187;
            
            // aapt resource value: 0x7f07000b
            public const int barcodesListView = 2131165195;
            
            // aapt resource value: 0x7f070034
            public const int codeList = 2131165236;
            
            // aapt resource value: 0x7f070011
            public const int confirmLinearLayout = 2131165201;
            
            // aapt resource value: 0x7f070010
            public const int confirmRelativeLayout = 2131165200;
            
            // aapt resource value: 0x7f070002
            public const int countTextView = 2131165186;
            
            // aapt resource value: 0x7f070017
            public const int dialogCodeConfirmButton = 2131165207;
            
            // aapt resource value: 0x7f070016
            public const int dialogCodeEditText = 2131165206;
            
            // aapt resource value: 0x7f070015
            public const int dialogCodeTitleTextView = 2131165205;
            
            // aapt resource value: 0x7f07001a
            public const int dialogDescriptionTextView = 2131165210;
            
            // aapt resource value: 0x7f070019
            public const int dialogTitleTextView = 2131165209;
            
            // aapt resource value: 0x7f070042
            public const int emailBox = 2131165250;
            
            // aapt resource value: 0x7f07001d
            public const int emailEditText = 2131165213;
            
            // aapt resource value: 0x7f07002a
            public const int exportButton = 2131165226;
            
            // aapt resource value: 0x7f07000d
            public const int exportLinearLayout = 2131165197;
            
            // aapt resource value: 0x7f07000c
            public const int exportRelativeLayout = 2131165196;
            
            // aapt resource value: 0x7f07000f
            public const int exportSingleBarcodeArrayButton = 2131165199;
            
            // aapt resource value: 0x7f070039
            public const int exportSingleButton = 2131165241;
            
            // aapt resource value: 0x7f070024
            public const int innerRelativeLayout = 2131165220;
            
            // aapt resource value: 0x7f070029
            public const int linearLayoutBottom = 2131165225;
            
            // aapt resource value: 0x7f07001f
            public const int loginButton = 2131165215;
            
            // aapt resource value: 0x7f070041
            public const int loginFailed = 2131165249;
            
            // aapt resource value: 0x7f070020
            public const int loginFailedTextView = 2131165216;
            
            // aapt resource value: 0x7f07001c
            public const int loginTextView = 2131165212;
            
            // aapt resource value: 0x7f07002b
            public const int logoffButton = 2131165227;
            
            // aapt resource value: 0x7f07003b
            public const int logoutButton = 2131165243;
            
            // aapt resource value: 0x7f07002c
            public const int mainCodeEditText = 2131165228;
            
            // aapt resource value: 0x7f070021
            public const int mainRelativeLayout = 2131165217;
            
            // aapt resource value: 0x7f07001b
            public const int mainRelativeLayout1 = 2131165211;
            
            // aapt resource value: 0x7f070018
            public const int mainRelativeLayout2 = 2131165208;
            
            // aapt resource value: 0x7f070036
            public const int manuallyBox = 2131165238;
            
            // aapt resource value: 0x7f070035
            public const int manuallyButton = 2131165237;
            
            // aapt resource value: 0x7f070008
            public const int manuallyLinearLayout = 2131165192;
            
            // aapt resource value: 0x7f070007
            public const int minusBarcodeButton = 2131165191;
            
            // aapt resource value: 0x7f070000
            public const int nameTextView = 2131165184;
            
            // aapt resource value: 0x7f07003c
            public const int partnerButton = 2131165244;
            
            // aapt resource value: 0x7f070040
            public const int partnerCode = 2131165248;
            
            // aapt resource value: 0x7f070031
            public const int partnerCodeEditText = 2131165233;
            
            // aapt resource value: 0x7f07002e
            public const int partnerIdTextView = 2131165230;
            
            // aapt resource value: 0x7f070030
            public const int partnerListView = 2131165232;
            
            // aapt resource value: 0x7f07002d
            public const int partnerNameTextView = 2131165229;
            
            // aapt resource value: 0x7f070043
            public const int passBox = 2131165251;
            
            // aapt resource value: 0x7f07001e
            public const int passwordEditText = 2131165214;
            
            // aapt resource value: 0x7f070005
            public const int plusBarcodeButton = 2131165189;
            
            // aapt resource value: 0x7f07003e
            public const int plusButton = 2131165246;
            
            // aapt resource value: 0x7f07000a
            public const int putManuallyButton = 2131165194;
            
            // aapt resource value: 0x7f070013
            public const int putManuallyQuantityButton = 2131165203;
            
            // aapt resource value: 0x7f070038
            public const int quantity = 2131165240;
            
            // aapt resource value: 0x7f070037
            public const int quantityConfirm = 2131165239;
            
            // aapt resource value: 0x7f070028
            public const int refreshBarcodeButton = 2131165224;
            
            // aapt resource value: 0x7f070012
            public const int refreshEditText = 2131165202;
            
            // aapt resource value: 0x7f070027
            public const int refreshPartnerButton = 2131165223;
            
            // aapt resource value: 0x7f070026
            public const int refreshTextView = 2131165222;
            
            // aapt resource value: 0x7f070032
            public const int root = 2131165234;
            
            // aapt resource value: 0x7f07000e
            public const int saveSingleBarcodeArrayButton = 2131165198;
            
            // aapt resource value: 0x7f07003a
            public const int saveSingleButton = 2131165242;
            
            // aapt resource value: 0x7f070001
            public const int secondaryTextView = 2131165185;
            
            // aapt resource value: 0x7f070025
            public const int terciaryLinearLayout = 2131165221;
            
            // aapt resource value: 0x7f07002f
            public const int withoutPartnerButton = 2131165231;
            
            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
        
        public class Layout {
            
            // aapt resource value: 0x7f030009
            public const int Barcode = 2130903049;
            
            // aapt resource value: 0x7f03000a
            public const int BarcodeArrayList = 2130903050;
            
            // aapt resource value: 0x7f030000
            public const int BarcodeArrayView = 2130903040;
            
            // aapt resource value: 0x7f030001
            public const int BarcodeRowView = 2130903041;
            
            // aapt resource value: 0x7f030002
            public const int BarcodeView = 2130903042;
            
            // aapt resource value: 0x7f030003
            public const int CodeDialogView = 2130903043;
            
            // aapt resource value: 0x7f030004
            public const int LoadingDialogView = 2130903044;
            
            // aapt resource value: 0x7f03000b
            public const int Login = 2130903051;
            
            // aapt resource value: 0x7f030005
            public const int LoginView = 2130903045;
            
            // aapt resource value: 0x7f030006
            public const int Main = 2130903046;
            
            // aapt resource value: 0x7f030007
            public const int PartnerRowView = 2130903047;
            
            // aapt resource value: 0x7f030008
            public const int PatnerView = 2130903048;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
        
        public class String {
            
            // aapt resource value: 0x7f050009
            public const int addButton = 2131034121;
            
            // aapt resource value: 0x7f050017
            public const int addedQuantity = 2131034135;
            
            // aapt resource value: 0x7f050000
            public const int app_name = 2131034112;
            
            // aapt resource value: 0x7f050004
            public const int bill = 2131034116;
            
            // aapt resource value: 0x7f050001
            public const int exportButton = 2131034113;
            
            // aapt resource value: 0x7f05000e
            public const int exportFailed = 2131034126;
            
            // aapt resource value: 0x7f050019
            public const int exportSingleBarcodeArray = 2131034137;
            
            // aapt resource value: 0x7f05000f
            public const int exportSuccess = 2131034127;
            
            // aapt resource value: 0x7f05001d
            public const int loggingIn = 2131034141;
            
            // aapt resource value: 0x7f050006
            public const int login = 2131034118;
            
            // aapt resource value: 0x7f050007
            public const int loginButton = 2131034119;
            
            // aapt resource value: 0x7f05000a
            public const int loginFailed = 2131034122;
            
            // aapt resource value: 0x7f05000b
            public const int loginPending = 2131034123;
            
            // aapt resource value: 0x7f050008
            public const int logoffButton = 2131034120;
            
            // aapt resource value: 0x7f050013
            public const int noAssignedPartner = 2131034131;
            
            // aapt resource value: 0x7f050021
            public const int partnerCheck = 2131034145;
            
            // aapt resource value: 0x7f050020
            public const int partnerError = 2131034144;
            
            // aapt resource value: 0x7f05001f
            public const int postFailed = 2131034143;
            
            // aapt resource value: 0x7f05001e
            public const int postSuccessful = 2131034142;
            
            // aapt resource value: 0x7f050014
            public const int putManually = 2131034132;
            
            // aapt resource value: 0x7f050016
            public const int putManuallyConfirm = 2131034134;
            
            // aapt resource value: 0x7f050018
            public const int putManuallyConfirmQuantity = 2131034136;
            
            // aapt resource value: 0x7f050015
            public const int putManuallyTips = 2131034133;
            
            // aapt resource value: 0x7f050005
            public const int refresh = 2131034117;
            
            // aapt resource value: 0x7f050003
            public const int refreshBarcode = 2131034115;
            
            // aapt resource value: 0x7f05000d
            public const int refreshFailed = 2131034125;
            
            // aapt resource value: 0x7f050002
            public const int refreshPartner = 2131034114;
            
            // aapt resource value: 0x7f050010
            public const int refreshSuccess = 2131034128;
            
            // aapt resource value: 0x7f050011
            public const int restProcess = 2131034129;
            
            // aapt resource value: 0x7f05001a
            public const int saveSingleBarcodeArray = 2131034138;
            
            // aapt resource value: 0x7f05001b
            public const int sending = 2131034139;
            
            // aapt resource value: 0x7f05001c
            public const int sendingText = 2131034140;
            
            // aapt resource value: 0x7f050023
            public const int updatedFailed = 2131034147;
            
            // aapt resource value: 0x7f050022
            public const int updatedSuccessfully = 2131034146;
            
            // aapt resource value: 0x7f05000c
            public const int waitPlease = 2131034124;
            
            // aapt resource value: 0x7f050012
            public const int withoutPartnerButton = 2131034130;
            
            static String() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String() {
            }
        }
        
        public class Style {
            
            // aapt resource value: 0x7f060001
            public const int RalralinSplashScreen = 2131099649;
            
            // aapt resource value: 0x7f060000
            public const int RalralinTheme = 2131099648;
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
    }
}
#pragma warning restore 1591
