#pragma warning disable 1591

namespace ElvaFen.Droid {
	
	
	public partial class Resource {
		
		public class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int bg_preview_imageshadow = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int ic_common_tmb_loaderror = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int ic_preview_check = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int img_common_title_applogo = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int img_home_bookmark_dwn = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int img_home_bookmark_footer_dwn = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int img_home_bookmark_footer_nml = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int img_home_bookmark_nml = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int img_home_combi_dwn = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int img_home_combi_footer_dwn = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int img_home_combi_footer_nml = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int img_home_combi_nml = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int img_home_nup_dwn = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int img_home_nup_footer_dwn = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int img_home_nup_footer_nml = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int img_home_nup_nml = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int img_home_seal_dwn = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int img_home_seal_footer_dwn = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int img_home_seal_footer_nml = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int img_home_seal_nml = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int img_home_shuffle_dwn = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int img_home_shuffle_footer_dwn = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int img_home_shuffle_footer_nml = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int img_home_shuffle_nml = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int img_home_single_dwn = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int img_home_single_footer_dwn = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int img_home_single_footer_nml = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int img_home_single_nml = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int img_preview_settingballoon_frame = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int img_preview_tmpimage_1 = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int img_preview_tmpimage_2 = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int img_preview_tmpimage_3 = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int img_preview_tmpimage_4 = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int img_preview_tmpimage_5 = 2130837537;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
	}
}
#pragma warning restore 1591
