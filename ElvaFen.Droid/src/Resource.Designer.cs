#pragma warning disable 1591

namespace ElvaFen.Droid {
	
	
	/// <summary>
	///  Resource aspect. Properties represent types of data within a project and provide
	///                        unique identifiers for each instance of a resource
	///                      </summary>
	public partial class Resource {
		
		public class Id {
			
			// aapt resource value: 0x7f0a0070
			public const int ALT = 2131361904;
			
			// aapt resource value: 0x7f0a0071
			public const int CTRL = 2131361905;
			
			// aapt resource value: 0x7f0a0072
			public const int FUNCTION = 2131361906;
			
			// aapt resource value: 0x7f0a0073
			public const int META = 2131361907;
			
			// aapt resource value: 0x7f0a0074
			public const int SHIFT = 2131361908;
			
			// aapt resource value: 0x7f0a0075
			public const int SYM = 2131361909;
			
			// aapt resource value: 0x7f0a0102
			public const int action0 = 2131362050;
			
			// aapt resource value: 0x7f0a00bc
			public const int action_bar = 2131361980;
			
			// aapt resource value: 0x7f0a0001
			public const int action_bar_activity_content = 2131361793;
			
			// aapt resource value: 0x7f0a00bb
			public const int action_bar_container = 2131361979;
			
			// aapt resource value: 0x7f0a00b7
			public const int action_bar_root = 2131361975;
			
			// aapt resource value: 0x7f0a0002
			public const int action_bar_spinner = 2131361794;
			
			// aapt resource value: 0x7f0a009b
			public const int action_bar_subtitle = 2131361947;
			
			// aapt resource value: 0x7f0a009a
			public const int action_bar_title = 2131361946;
			
			// aapt resource value: 0x7f0a00ff
			public const int action_container = 2131362047;
			
			// aapt resource value: 0x7f0a00bd
			public const int action_context_bar = 2131361981;
			
			// aapt resource value: 0x7f0a0106
			public const int action_divider = 2131362054;
			
			// aapt resource value: 0x7f0a0100
			public const int action_image = 2131362048;
			
			// aapt resource value: 0x7f0a0003
			public const int action_menu_divider = 2131361795;
			
			// aapt resource value: 0x7f0a0004
			public const int action_menu_presenter = 2131361796;
			
			// aapt resource value: 0x7f0a00b9
			public const int action_mode_bar = 2131361977;
			
			// aapt resource value: 0x7f0a00b8
			public const int action_mode_bar_stub = 2131361976;
			
			// aapt resource value: 0x7f0a009c
			public const int action_mode_close_button = 2131361948;
			
			// aapt resource value: 0x7f0a0101
			public const int action_text = 2131362049;
			
			// aapt resource value: 0x7f0a010f
			public const int actions = 2131362063;
			
			// aapt resource value: 0x7f0a009d
			public const int activity_chooser_view_content = 2131361949;
			
			// aapt resource value: 0x7f0a006a
			public const int add = 2131361898;
			
			// aapt resource value: 0x7f0a00b0
			public const int alertTitle = 2131361968;
			
			// aapt resource value: 0x7f0a0090
			public const int all = 2131361936;
			
			// aapt resource value: 0x7f0a0076
			public const int always = 2131361910;
			
			// aapt resource value: 0x7f0a0094
			public const int async = 2131361940;
			
			// aapt resource value: 0x7f0a0082
			public const int auto = 2131361922;
			
			// aapt resource value: 0x7f0a006d
			public const int beginning = 2131361901;
			
			// aapt resource value: 0x7f0a0095
			public const int blocking = 2131361941;
			
			// aapt resource value: 0x7f0a007b
			public const int bottom = 2131361915;
			
			// aapt resource value: 0x7f0a00a3
			public const int buttonPanel = 2131361955;
			
			// aapt resource value: 0x7f0a0103
			public const int cancel_action = 2131362051;
			
			// aapt resource value: 0x7f0a0083
			public const int center = 2131361923;
			
			// aapt resource value: 0x7f0a0084
			public const int center_horizontal = 2131361924;
			
			// aapt resource value: 0x7f0a0085
			public const int center_vertical = 2131361925;
			
			// aapt resource value: 0x7f0a00b3
			public const int checkbox = 2131361971;
			
			// aapt resource value: 0x7f0a010b
			public const int chronometer = 2131362059;
			
			// aapt resource value: 0x7f0a008c
			public const int clip_horizontal = 2131361932;
			
			// aapt resource value: 0x7f0a008d
			public const int clip_vertical = 2131361933;
			
			// aapt resource value: 0x7f0a0077
			public const int collapseActionView = 2131361911;
			
			// aapt resource value: 0x7f0a00cd
			public const int container = 2131361997;
			
			// aapt resource value: 0x7f0a00a6
			public const int contentPanel = 2131361958;
			
			// aapt resource value: 0x7f0a00ce
			public const int coordinator = 2131361998;
			
			// aapt resource value: 0x7f0a002b
			public const int ctl_aboutApp_licenseInfo = 2131361835;
			
			// aapt resource value: 0x7f0a0052
			public const int ctl_albumSelect_count = 2131361874;
			
			// aapt resource value: 0x7f0a0053
			public const int ctl_albumSelect_ok = 2131361875;
			
			// aapt resource value: 0x7f0a001d
			public const int ctl_eula_agree = 2131361821;
			
			// aapt resource value: 0x7f0a001e
			public const int ctl_eula_disagree = 2131361822;
			
			// aapt resource value: 0x7f0a001c
			public const int ctl_eula_eula_text = 2131361820;
			
			// aapt resource value: 0x7f0a0026
			public const int ctl_home_layout_bookmark = 2131361830;
			
			// aapt resource value: 0x7f0a0028
			public const int ctl_home_layout_combination = 2131361832;
			
			// aapt resource value: 0x7f0a0025
			public const int ctl_home_layout_nup = 2131361829;
			
			// aapt resource value: 0x7f0a0029
			public const int ctl_home_layout_seal = 2131361833;
			
			// aapt resource value: 0x7f0a0027
			public const int ctl_home_layout_shuffle = 2131361831;
			
			// aapt resource value: 0x7f0a0024
			public const int ctl_home_layout_single = 2131361828;
			
			// aapt resource value: 0x7f0a0023
			public const int ctl_home_menu = 2131361827;
			
			// aapt resource value: 0x7f0a0020
			public const int ctl_introduction_desctipton = 2131361824;
			
			// aapt resource value: 0x7f0a001f
			public const int ctl_introduction_image = 2131361823;
			
			// aapt resource value: 0x7f0a0021
			public const int ctl_introduction_skip = 2131361825;
			
			// aapt resource value: 0x7f0a0022
			public const int ctl_introduction_start_layout = 2131361826;
			
			// aapt resource value: 0x7f0a002a
			public const int ctl_navigation_back = 2131361834;
			
			// aapt resource value: 0x7f0a00e2
			public const int ctl_navigation_image_view = 2131362018;
			
			// aapt resource value: 0x7f0a00e3
			public const int ctl_navigation_left_text_button = 2131362019;
			
			// aapt resource value: 0x7f0a00e4
			public const int ctl_navigation_right_text_button = 2131362020;
			
			// aapt resource value: 0x7f0a00e1
			public const int ctl_navigation_text_view = 2131362017;
			
			// aapt resource value: 0x7f0a0054
			public const int ctl_photoSelect_count = 2131361876;
			
			// aapt resource value: 0x7f0a0055
			public const int ctl_photoSelect_deselect_all = 2131361877;
			
			// aapt resource value: 0x7f0a0057
			public const int ctl_photoSelect_image_size = 2131361879;
			
			// aapt resource value: 0x7f0a0056
			public const int ctl_photoSelect_ok = 2131361878;
			
			// aapt resource value: 0x7f0a0059
			public const int ctl_photoSelect_preview_close = 2131361881;
			
			// aapt resource value: 0x7f0a0058
			public const int ctl_photoSelect_preview_image = 2131361880;
			
			// aapt resource value: 0x7f0a005a
			public const int ctl_photoSelect_preview_select = 2131361882;
			
			// aapt resource value: 0x7f0a0030
			public const int ctl_preview_export = 2131361840;
			
			// aapt resource value: 0x7f0a002f
			public const int ctl_preview_image = 2131361839;
			
			// aapt resource value: 0x7f0a0031
			public const int ctl_preview_print = 2131361841;
			
			// aapt resource value: 0x7f0a0032
			public const int ctl_preview_select_photo = 2131361842;
			
			// aapt resource value: 0x7f0a0033
			public const int ctl_preview_select_reshuffle = 2131361843;
			
			// aapt resource value: 0x7f0a0049
			public const int ctl_preview_setting_background = 2131361865;
			
			// aapt resource value: 0x7f0a004b
			public const int ctl_preview_setting_background_black = 2131361867;
			
			// aapt resource value: 0x7f0a004a
			public const int ctl_preview_setting_background_white = 2131361866;
			
			// aapt resource value: 0x7f0a0046
			public const int ctl_preview_setting_border = 2131361862;
			
			// aapt resource value: 0x7f0a0048
			public const int ctl_preview_setting_border_off = 2131361864;
			
			// aapt resource value: 0x7f0a0047
			public const int ctl_preview_setting_border_on = 2131361863;
			
			// aapt resource value: 0x7f0a004c
			public const int ctl_preview_setting_dot = 2131361868;
			
			// aapt resource value: 0x7f0a004e
			public const int ctl_preview_setting_dot_off = 2131361870;
			
			// aapt resource value: 0x7f0a004d
			public const int ctl_preview_setting_dot_on = 2131361869;
			
			// aapt resource value: 0x7f0a0035
			public const int ctl_preview_setting_lauout = 2131361845;
			
			// aapt resource value: 0x7f0a003b
			public const int ctl_preview_setting_lauout_combi_4x3 = 2131361851;
			
			// aapt resource value: 0x7f0a0036
			public const int ctl_preview_setting_lauout_nup_2 = 2131361846;
			
			// aapt resource value: 0x7f0a0037
			public const int ctl_preview_setting_lauout_nup_4 = 2131361847;
			
			// aapt resource value: 0x7f0a0038
			public const int ctl_preview_setting_lauout_nup_8 = 2131361848;
			
			// aapt resource value: 0x7f0a003e
			public const int ctl_preview_setting_lauout_seal_petit = 2131361854;
			
			// aapt resource value: 0x7f0a003d
			public const int ctl_preview_setting_lauout_seal_square = 2131361853;
			
			// aapt resource value: 0x7f0a003c
			public const int ctl_preview_setting_layout_combi_4x4 = 2131361852;
			
			// aapt resource value: 0x7f0a003a
			public const int ctl_preview_setting_layout_shuffle_20 = 2131361850;
			
			// aapt resource value: 0x7f0a0039
			public const int ctl_preview_setting_layout_shuffle_8 = 2131361849;
			
			// aapt resource value: 0x7f0a003f
			public const int ctl_preview_setting_orientation = 2131361855;
			
			// aapt resource value: 0x7f0a0041
			public const int ctl_preview_setting_orientation_land = 2131361857;
			
			// aapt resource value: 0x7f0a0040
			public const int ctl_preview_setting_orientation_port = 2131361856;
			
			// aapt resource value: 0x7f0a0042
			public const int ctl_preview_setting_paper = 2131361858;
			
			// aapt resource value: 0x7f0a0045
			public const int ctl_preview_setting_paper_c = 2131361861;
			
			// aapt resource value: 0x7f0a0044
			public const int ctl_preview_setting_paper_l = 2131361860;
			
			// aapt resource value: 0x7f0a0043
			public const int ctl_preview_setting_paper_p = 2131361859;
			
			// aapt resource value: 0x7f0a0034
			public const int ctl_preview_trimming = 2131361844;
			
			// aapt resource value: 0x7f0a002c
			public const int ctl_preview_warning_base_view = 2131361836;
			
			// aapt resource value: 0x7f0a002d
			public const int ctl_preview_warning_icon = 2131361837;
			
			// aapt resource value: 0x7f0a002e
			public const int ctl_preview_warning_text = 2131361838;
			
			// aapt resource value: 0x7f0a0050
			public const int ctl_progress_activity_indicator = 2131361872;
			
			// aapt resource value: 0x7f0a0051
			public const int ctl_progress_cancel = 2131361873;
			
			// aapt resource value: 0x7f0a004f
			public const int ctl_progress_message = 2131361871;
			
			// aapt resource value: 0x7f0a00ad
			public const int custom = 2131361965;
			
			// aapt resource value: 0x7f0a00ac
			public const int customPanel = 2131361964;
			
			// aapt resource value: 0x7f0a00ba
			public const int decor_content_parent = 2131361978;
			
			// aapt resource value: 0x7f0a00a0
			public const int default_activity_button = 2131361952;
			
			// aapt resource value: 0x7f0a00d0
			public const int design_bottom_sheet = 2131362000;
			
			// aapt resource value: 0x7f0a00d7
			public const int design_menu_item_action_area = 2131362007;
			
			// aapt resource value: 0x7f0a00d6
			public const int design_menu_item_action_area_stub = 2131362006;
			
			// aapt resource value: 0x7f0a00d5
			public const int design_menu_item_text = 2131362005;
			
			// aapt resource value: 0x7f0a00d4
			public const int design_navigation_view = 2131362004;
			
			// aapt resource value: 0x7f0a005e
			public const int disableHome = 2131361886;
			
			// aapt resource value: 0x7f0a00be
			public const int edit_query = 2131361982;
			
			// aapt resource value: 0x7f0a006e
			public const int end = 2131361902;
			
			// aapt resource value: 0x7f0a0111
			public const int end_padder = 2131362065;
			
			// aapt resource value: 0x7f0a007d
			public const int enterAlways = 2131361917;
			
			// aapt resource value: 0x7f0a007e
			public const int enterAlwaysCollapsed = 2131361918;
			
			// aapt resource value: 0x7f0a007f
			public const int exitUntilCollapsed = 2131361919;
			
			// aapt resource value: 0x7f0a009e
			public const int expand_activities_button = 2131361950;
			
			// aapt resource value: 0x7f0a00b2
			public const int expanded_menu = 2131361970;
			
			// aapt resource value: 0x7f0a008e
			public const int fill = 2131361934;
			
			// aapt resource value: 0x7f0a008f
			public const int fill_horizontal = 2131361935;
			
			// aapt resource value: 0x7f0a0086
			public const int fill_vertical = 2131361926;
			
			// aapt resource value: 0x7f0a0092
			public const int @fixed = 2131361938;
			
			// aapt resource value: 0x7f0a0096
			public const int forever = 2131361942;
			
			// aapt resource value: 0x7f0a000a
			public const int ghost_view = 2131361802;
			
			// aapt resource value: 0x7f0a0005
			public const int home = 2131361797;
			
			// aapt resource value: 0x7f0a005f
			public const int homeAsUp = 2131361887;
			
			// aapt resource value: 0x7f0a0098
			public const int horizontal = 2131361944;
			
			// aapt resource value: 0x7f0a00a2
			public const int icon = 2131361954;
			
			// aapt resource value: 0x7f0a0110
			public const int icon_group = 2131362064;
			
			// aapt resource value: 0x7f0a0078
			public const int ifRoom = 2131361912;
			
			// aapt resource value: 0x7f0a009f
			public const int image = 2131361951;
			
			// aapt resource value: 0x7f0a00de
			public const int indicator = 2131362014;
			
			// aapt resource value: 0x7f0a010c
			public const int info = 2131362060;
			
			// aapt resource value: 0x7f0a0097
			public const int italic = 2131361943;
			
			// aapt resource value: 0x7f0a0000
			public const int item_touch_helper_previous_elevation = 2131361792;
			
			// aapt resource value: 0x7f0a00cc
			public const int largeLabel = 2131361996;
			
			// aapt resource value: 0x7f0a0087
			public const int left = 2131361927;
			
			// aapt resource value: 0x7f0a00e0
			public const int lefttoolbarContainer = 2131362016;
			
			// aapt resource value: 0x7f0a0017
			public const int line1 = 2131361815;
			
			// aapt resource value: 0x7f0a0018
			public const int line3 = 2131361816;
			
			// aapt resource value: 0x7f0a005b
			public const int listMode = 2131361883;
			
			// aapt resource value: 0x7f0a00a1
			public const int list_item = 2131361953;
			
			// aapt resource value: 0x7f0a0115
			public const int masked = 2131362069;
			
			// aapt resource value: 0x7f0a0105
			public const int media_actions = 2131362053;
			
			// aapt resource value: 0x7f0a0113
			public const int message = 2131362067;
			
			// aapt resource value: 0x7f0a006f
			public const int middle = 2131361903;
			
			// aapt resource value: 0x7f0a0091
			public const int mini = 2131361937;
			
			// aapt resource value: 0x7f0a00f1
			public const int mr_art = 2131362033;
			
			// aapt resource value: 0x7f0a00e6
			public const int mr_chooser_list = 2131362022;
			
			// aapt resource value: 0x7f0a00e9
			public const int mr_chooser_route_desc = 2131362025;
			
			// aapt resource value: 0x7f0a00e7
			public const int mr_chooser_route_icon = 2131362023;
			
			// aapt resource value: 0x7f0a00e8
			public const int mr_chooser_route_name = 2131362024;
			
			// aapt resource value: 0x7f0a00e5
			public const int mr_chooser_title = 2131362021;
			
			// aapt resource value: 0x7f0a00ee
			public const int mr_close = 2131362030;
			
			// aapt resource value: 0x7f0a00f4
			public const int mr_control_divider = 2131362036;
			
			// aapt resource value: 0x7f0a00fa
			public const int mr_control_playback_ctrl = 2131362042;
			
			// aapt resource value: 0x7f0a00fd
			public const int mr_control_subtitle = 2131362045;
			
			// aapt resource value: 0x7f0a00fc
			public const int mr_control_title = 2131362044;
			
			// aapt resource value: 0x7f0a00fb
			public const int mr_control_title_container = 2131362043;
			
			// aapt resource value: 0x7f0a00ef
			public const int mr_custom_control = 2131362031;
			
			// aapt resource value: 0x7f0a00f0
			public const int mr_default_control = 2131362032;
			
			// aapt resource value: 0x7f0a00eb
			public const int mr_dialog_area = 2131362027;
			
			// aapt resource value: 0x7f0a00ea
			public const int mr_expandable_area = 2131362026;
			
			// aapt resource value: 0x7f0a00fe
			public const int mr_group_expand_collapse = 2131362046;
			
			// aapt resource value: 0x7f0a00f2
			public const int mr_media_main_control = 2131362034;
			
			// aapt resource value: 0x7f0a00ed
			public const int mr_name = 2131362029;
			
			// aapt resource value: 0x7f0a00f3
			public const int mr_playback_control = 2131362035;
			
			// aapt resource value: 0x7f0a00ec
			public const int mr_title_bar = 2131362028;
			
			// aapt resource value: 0x7f0a00f5
			public const int mr_volume_control = 2131362037;
			
			// aapt resource value: 0x7f0a00f6
			public const int mr_volume_group_list = 2131362038;
			
			// aapt resource value: 0x7f0a00f8
			public const int mr_volume_item_icon = 2131362040;
			
			// aapt resource value: 0x7f0a00f9
			public const int mr_volume_slider = 2131362041;
			
			// aapt resource value: 0x7f0a0065
			public const int multiply = 2131361893;
			
			// aapt resource value: 0x7f0a00d3
			public const int navigation_header_container = 2131362003;
			
			// aapt resource value: 0x7f0a0079
			public const int never = 2131361913;
			
			// aapt resource value: 0x7f0a00dc
			public const int next = 2131362012;
			
			// aapt resource value: 0x7f0a00dd
			public const int nextArrow = 2131362013;
			
			// aapt resource value: 0x7f0a0060
			public const int none = 2131361888;
			
			// aapt resource value: 0x7f0a005c
			public const int normal = 2131361884;
			
			// aapt resource value: 0x7f0a010e
			public const int notification_background = 2131362062;
			
			// aapt resource value: 0x7f0a0108
			public const int notification_main_column = 2131362056;
			
			// aapt resource value: 0x7f0a0107
			public const int notification_main_column_container = 2131362055;
			
			// aapt resource value: 0x7f0a00d9
			public const int pager = 2131362009;
			
			// aapt resource value: 0x7f0a008a
			public const int parallax = 2131361930;
			
			// aapt resource value: 0x7f0a00a5
			public const int parentPanel = 2131361957;
			
			// aapt resource value: 0x7f0a000b
			public const int parent_matrix = 2131361803;
			
			// aapt resource value: 0x7f0a008b
			public const int pin = 2131361931;
			
			// aapt resource value: 0x7f0a00da
			public const int prev = 2131362010;
			
			// aapt resource value: 0x7f0a00db
			public const int prevArrow = 2131362011;
			
			// aapt resource value: 0x7f0a0112
			public const int progress_busy = 2131362066;
			
			// aapt resource value: 0x7f0a0006
			public const int progress_circular = 2131361798;
			
			// aapt resource value: 0x7f0a0007
			public const int progress_horizontal = 2131361799;
			
			// aapt resource value: 0x7f0a00b5
			public const int radio = 2131361973;
			
			// aapt resource value: 0x7f0a0088
			public const int right = 2131361928;
			
			// aapt resource value: 0x7f0a010d
			public const int right_icon = 2131362061;
			
			// aapt resource value: 0x7f0a0109
			public const int right_side = 2131362057;
			
			// aapt resource value: 0x7f0a000c
			public const int save_image_matrix = 2131361804;
			
			// aapt resource value: 0x7f0a000d
			public const int save_non_transition_alpha = 2131361805;
			
			// aapt resource value: 0x7f0a000e
			public const int save_scale_type = 2131361806;
			
			// aapt resource value: 0x7f0a0066
			public const int screen = 2131361894;
			
			// aapt resource value: 0x7f0a0080
			public const int scroll = 2131361920;
			
			// aapt resource value: 0x7f0a00ab
			public const int scrollIndicatorDown = 2131361963;
			
			// aapt resource value: 0x7f0a00a7
			public const int scrollIndicatorUp = 2131361959;
			
			// aapt resource value: 0x7f0a00a8
			public const int scrollView = 2131361960;
			
			// aapt resource value: 0x7f0a0093
			public const int scrollable = 2131361939;
			
			// aapt resource value: 0x7f0a00c0
			public const int search_badge = 2131361984;
			
			// aapt resource value: 0x7f0a00bf
			public const int search_bar = 2131361983;
			
			// aapt resource value: 0x7f0a00c1
			public const int search_button = 2131361985;
			
			// aapt resource value: 0x7f0a00c6
			public const int search_close_btn = 2131361990;
			
			// aapt resource value: 0x7f0a00c2
			public const int search_edit_frame = 2131361986;
			
			// aapt resource value: 0x7f0a00c8
			public const int search_go_btn = 2131361992;
			
			// aapt resource value: 0x7f0a00c3
			public const int search_mag_icon = 2131361987;
			
			// aapt resource value: 0x7f0a00c4
			public const int search_plate = 2131361988;
			
			// aapt resource value: 0x7f0a00c5
			public const int search_src_text = 2131361989;
			
			// aapt resource value: 0x7f0a00c9
			public const int search_voice_btn = 2131361993;
			
			// aapt resource value: 0x7f0a00ca
			public const int select_dialog_listview = 2131361994;
			
			// aapt resource value: 0x7f0a00b4
			public const int shortcut = 2131361972;
			
			// aapt resource value: 0x7f0a0061
			public const int showCustom = 2131361889;
			
			// aapt resource value: 0x7f0a0062
			public const int showHome = 2131361890;
			
			// aapt resource value: 0x7f0a0063
			public const int showTitle = 2131361891;
			
			// aapt resource value: 0x7f0a00cb
			public const int smallLabel = 2131361995;
			
			// aapt resource value: 0x7f0a00d2
			public const int snackbar_action = 2131362002;
			
			// aapt resource value: 0x7f0a00d1
			public const int snackbar_text = 2131362001;
			
			// aapt resource value: 0x7f0a0081
			public const int snap = 2131361921;
			
			// aapt resource value: 0x7f0a00a4
			public const int spacer = 2131361956;
			
			// aapt resource value: 0x7f0a0008
			public const int split_action_bar = 2131361800;
			
			// aapt resource value: 0x7f0a0067
			public const int src_atop = 2131361895;
			
			// aapt resource value: 0x7f0a0068
			public const int src_in = 2131361896;
			
			// aapt resource value: 0x7f0a0069
			public const int src_over = 2131361897;
			
			// aapt resource value: 0x7f0a0089
			public const int start = 2131361929;
			
			// aapt resource value: 0x7f0a0104
			public const int status_bar_latest_event_content = 2131362052;
			
			// aapt resource value: 0x7f0a00b6
			public const int submenuarrow = 2131361974;
			
			// aapt resource value: 0x7f0a00c7
			public const int submit_area = 2131361991;
			
			// aapt resource value: 0x7f0a005d
			public const int tabMode = 2131361885;
			
			// aapt resource value: 0x7f0a0019
			public const int text = 2131361817;
			
			// aapt resource value: 0x7f0a001a
			public const int text2 = 2131361818;
			
			// aapt resource value: 0x7f0a00aa
			public const int textSpacerNoButtons = 2131361962;
			
			// aapt resource value: 0x7f0a00a9
			public const int textSpacerNoTitle = 2131361961;
			
			// aapt resource value: 0x7f0a00d8
			public const int text_input_password_toggle = 2131362008;
			
			// aapt resource value: 0x7f0a0014
			public const int textinput_counter = 2131361812;
			
			// aapt resource value: 0x7f0a0015
			public const int textinput_error = 2131361813;
			
			// aapt resource value: 0x7f0a010a
			public const int time = 2131362058;
			
			// aapt resource value: 0x7f0a001b
			public const int title = 2131361819;
			
			// aapt resource value: 0x7f0a00b1
			public const int titleDividerNoCustom = 2131361969;
			
			// aapt resource value: 0x7f0a00af
			public const int title_template = 2131361967;
			
			// aapt resource value: 0x7f0a00df
			public const int toolbar = 2131362015;
			
			// aapt resource value: 0x7f0a007c
			public const int top = 2131361916;
			
			// aapt resource value: 0x7f0a00ae
			public const int topPanel = 2131361966;
			
			// aapt resource value: 0x7f0a00cf
			public const int touch_outside = 2131361999;
			
			// aapt resource value: 0x7f0a000f
			public const int transition_current_scene = 2131361807;
			
			// aapt resource value: 0x7f0a0010
			public const int transition_layout_save = 2131361808;
			
			// aapt resource value: 0x7f0a0011
			public const int transition_position = 2131361809;
			
			// aapt resource value: 0x7f0a0012
			public const int transition_scene_layoutid_cache = 2131361810;
			
			// aapt resource value: 0x7f0a0013
			public const int transition_transform = 2131361811;
			
			// aapt resource value: 0x7f0a006b
			public const int uniform = 2131361899;
			
			// aapt resource value: 0x7f0a0009
			public const int up = 2131361801;
			
			// aapt resource value: 0x7f0a0064
			public const int useLogo = 2131361892;
			
			// aapt resource value: 0x7f0a0016
			public const int view_offset_helper = 2131361814;
			
			// aapt resource value: 0x7f0a0114
			public const int visible = 2131362068;
			
			// aapt resource value: 0x7f0a0099
			public const int vertical = 2131361945;
			
			// aapt resource value: 0x7f0a00f7
			public const int volume_item_container = 2131362039;
			
			// aapt resource value: 0x7f0a007a
			public const int withText = 2131361914;
			
			// aapt resource value: 0x7f0a006c
			public const int wrap_content = 2131361900;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Integer {
			
			// aapt resource value: 0x7f0c0003
			public const int abc_config_activityDefaultDur = 2131492867;
			
			// aapt resource value: 0x7f0c0004
			public const int abc_config_activityShortDur = 2131492868;
			
			// aapt resource value: 0x7f0c0008
			public const int app_bar_elevation_anim_duration = 2131492872;
			
			// aapt resource value: 0x7f0c0009
			public const int bottom_sheet_slide_duration = 2131492873;
			
			// aapt resource value: 0x7f0c0005
			public const int cancel_button_image_alpha = 2131492869;
			
			// aapt resource value: 0x7f0c0006
			public const int config_tooltipAnimTime = 2131492870;
			
			// aapt resource value: 0x7f0c000d
			public const int default_circle_indicator_orientation = 2131492877;
			
			// aapt resource value: 0x7f0c0007
			public const int design_snackbar_text_max_lines = 2131492871;
			
			// aapt resource value: 0x7f0c000a
			public const int hide_password_duration = 2131492874;
			
			// aapt resource value: 0x7f0c0000
			public const int mr_controller_volume_group_list_animation_duration_ms = 2131492864;
			
			// aapt resource value: 0x7f0c0001
			public const int mr_controller_volume_group_list_fade_in_duration_ms = 2131492865;
			
			// aapt resource value: 0x7f0c0002
			public const int mr_controller_volume_group_list_fade_out_duration_ms = 2131492866;
			
			// aapt resource value: 0x7f0c000b
			public const int show_password_duration = 2131492875;
			
			// aapt resource value: 0x7f0c000c
			public const int status_bar_notification_info_maxnum = 2131492876;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public class Interpolator {
			
			// aapt resource value: 0x7f070000
			public const int mr_fast_out_slow_in = 2131165184;
			
			// aapt resource value: 0x7f070001
			public const int mr_linear_out_slow_in = 2131165185;
			
			static Interpolator() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Interpolator() {
			}
		}
		
		public class Layout {
			
			// aapt resource value: 0x7f040000
			public const int abc_action_bar_title_item = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int abc_action_bar_up_container = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int abc_action_bar_view_list_nav_layout = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int abc_action_menu_item_layout = 2130968579;
			
			// aapt resource value: 0x7f040004
			public const int abc_action_menu_layout = 2130968580;
			
			// aapt resource value: 0x7f040005
			public const int abc_action_mode_bar = 2130968581;
			
			// aapt resource value: 0x7f040006
			public const int abc_action_mode_close_item_material = 2130968582;
			
			// aapt resource value: 0x7f040007
			public const int abc_activity_chooser_view = 2130968583;
			
			// aapt resource value: 0x7f040008
			public const int abc_activity_chooser_view_list_item = 2130968584;
			
			// aapt resource value: 0x7f040009
			public const int abc_alert_dialog_button_bar_material = 2130968585;
			
			// aapt resource value: 0x7f04000a
			public const int abc_alert_dialog_material = 2130968586;
			
			// aapt resource value: 0x7f04000b
			public const int abc_alert_dialog_title_material = 2130968587;
			
			// aapt resource value: 0x7f04000c
			public const int abc_dialog_title_material = 2130968588;
			
			// aapt resource value: 0x7f04000d
			public const int abc_expanded_menu_layout = 2130968589;
			
			// aapt resource value: 0x7f04000e
			public const int abc_list_menu_item_checkbox = 2130968590;
			
			// aapt resource value: 0x7f04000f
			public const int abc_list_menu_item_icon = 2130968591;
			
			// aapt resource value: 0x7f040010
			public const int abc_list_menu_item_layout = 2130968592;
			
			// aapt resource value: 0x7f040011
			public const int abc_list_menu_item_radio = 2130968593;
			
			// aapt resource value: 0x7f040012
			public const int abc_popup_menu_header_item_layout = 2130968594;
			
			// aapt resource value: 0x7f040013
			public const int abc_popup_menu_item_layout = 2130968595;
			
			// aapt resource value: 0x7f040014
			public const int abc_screen_content_include = 2130968596;
			
			// aapt resource value: 0x7f040015
			public const int abc_screen_simple = 2130968597;
			
			// aapt resource value: 0x7f040016
			public const int abc_screen_simple_overlay_action_mode = 2130968598;
			
			// aapt resource value: 0x7f040017
			public const int abc_screen_toolbar = 2130968599;
			
			// aapt resource value: 0x7f040018
			public const int abc_search_dropdown_item_icons_2line = 2130968600;
			
			// aapt resource value: 0x7f040019
			public const int abc_search_view = 2130968601;
			
			// aapt resource value: 0x7f04001a
			public const int abc_select_dialog_material = 2130968602;
			
			// aapt resource value: 0x7f04001b
			public const int design_bottom_navigation_item = 2130968603;
			
			// aapt resource value: 0x7f04001c
			public const int design_bottom_sheet_dialog = 2130968604;
			
			// aapt resource value: 0x7f04001d
			public const int design_layout_snackbar = 2130968605;
			
			// aapt resource value: 0x7f04001e
			public const int design_layout_snackbar_include = 2130968606;
			
			// aapt resource value: 0x7f04001f
			public const int design_layout_tab_icon = 2130968607;
			
			// aapt resource value: 0x7f040020
			public const int design_layout_tab_text = 2130968608;
			
			// aapt resource value: 0x7f040021
			public const int design_menu_item_action_area = 2130968609;
			
			// aapt resource value: 0x7f040022
			public const int design_navigation_item = 2130968610;
			
			// aapt resource value: 0x7f040023
			public const int design_navigation_item_header = 2130968611;
			
			// aapt resource value: 0x7f040024
			public const int design_navigation_item_separator = 2130968612;
			
			// aapt resource value: 0x7f040025
			public const int design_navigation_item_subheader = 2130968613;
			
			// aapt resource value: 0x7f040026
			public const int design_navigation_menu = 2130968614;
			
			// aapt resource value: 0x7f040027
			public const int design_navigation_menu_item = 2130968615;
			
			// aapt resource value: 0x7f040028
			public const int design_text_input_password_icon = 2130968616;
			
			// aapt resource value: 0x7f040029
			public const int horizontal_viewpager = 2130968617;
			
			// aapt resource value: 0x7f04002a
			public const int main_toolbar = 2130968618;
			
			// aapt resource value: 0x7f04002b
			public const int mr_chooser_dialog = 2130968619;
			
			// aapt resource value: 0x7f04002c
			public const int mr_chooser_list_item = 2130968620;
			
			// aapt resource value: 0x7f04002d
			public const int mr_controller_material_dialog_b = 2130968621;
			
			// aapt resource value: 0x7f04002e
			public const int mr_controller_volume_item = 2130968622;
			
			// aapt resource value: 0x7f04002f
			public const int mr_playback_control = 2130968623;
			
			// aapt resource value: 0x7f040030
			public const int mr_volume_control = 2130968624;
			
			// aapt resource value: 0x7f040031
			public const int notification_action = 2130968625;
			
			// aapt resource value: 0x7f040032
			public const int notification_action_tombstone = 2130968626;
			
			// aapt resource value: 0x7f040033
			public const int notification_media_action = 2130968627;
			
			// aapt resource value: 0x7f040034
			public const int notification_media_cancel_action = 2130968628;
			
			// aapt resource value: 0x7f040035
			public const int notification_template_big_media = 2130968629;
			
			// aapt resource value: 0x7f040036
			public const int notification_template_big_media_custom = 2130968630;
			
			// aapt resource value: 0x7f040037
			public const int notification_template_big_media_narrow = 2130968631;
			
			// aapt resource value: 0x7f040038
			public const int notification_template_big_media_narrow_custom = 2130968632;
			
			// aapt resource value: 0x7f040039
			public const int notification_template_custom_big = 2130968633;
			
			// aapt resource value: 0x7f04003a
			public const int notification_template_icon_group = 2130968634;
			
			// aapt resource value: 0x7f04003b
			public const int notification_template_lines_media = 2130968635;
			
			// aapt resource value: 0x7f04003c
			public const int notification_template_media = 2130968636;
			
			// aapt resource value: 0x7f04003d
			public const int notification_template_media_custom = 2130968637;
			
			// aapt resource value: 0x7f04003e
			public const int notification_template_part_chronometer = 2130968638;
			
			// aapt resource value: 0x7f04003f
			public const int notification_template_part_time = 2130968639;
			
			// aapt resource value: 0x7f040040
			public const int progress_dialog = 2130968640;
			
			// aapt resource value: 0x7f040041
			public const int select_dialog_item_material = 2130968641;
			
			// aapt resource value: 0x7f040042
			public const int select_dialog_multichoice_material = 2130968642;
			
			// aapt resource value: 0x7f040043
			public const int select_dialog_singlechoice_material = 2130968643;
			
			// aapt resource value: 0x7f040044
			public const int support_simple_spinner_dropdown_item = 2130968644;
			
			// aapt resource value: 0x7f040045
			public const int tooltip = 2130968645;
			
			// aapt resource value: 0x7f040046
			public const int vertical_viewpager = 2130968646;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class Mipmap {
			
			// aapt resource value: 0x7f030000
			public const int ic_launcher = 2130903040;
			
			static Mipmap() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Mipmap() {
			}
		}
		
		public class String {
			
			// aapt resource value: 0x7f0b003f
			public const int App_Name = 2131427391;
			
			// aapt resource value: 0x7f0b0040
			public const int App_Name_Short = 2131427392;
			
			// aapt resource value: 0x7f0b0015
			public const int abc_action_bar_home_description = 2131427349;
			
			// aapt resource value: 0x7f0b0016
			public const int abc_action_bar_home_description_format = 2131427350;
			
			// aapt resource value: 0x7f0b0017
			public const int abc_action_bar_home_subtitle_description_format = 2131427351;
			
			// aapt resource value: 0x7f0b0018
			public const int abc_action_bar_up_description = 2131427352;
			
			// aapt resource value: 0x7f0b0019
			public const int abc_action_menu_overflow_description = 2131427353;
			
			// aapt resource value: 0x7f0b001a
			public const int abc_action_mode_done = 2131427354;
			
			// aapt resource value: 0x7f0b001b
			public const int abc_activity_chooser_view_see_all = 2131427355;
			
			// aapt resource value: 0x7f0b001c
			public const int abc_activitychooserview_choose_application = 2131427356;
			
			// aapt resource value: 0x7f0b001d
			public const int abc_capital_off = 2131427357;
			
			// aapt resource value: 0x7f0b001e
			public const int abc_capital_on = 2131427358;
			
			// aapt resource value: 0x7f0b002a
			public const int abc_font_family_body_1_material = 2131427370;
			
			// aapt resource value: 0x7f0b002b
			public const int abc_font_family_body_2_material = 2131427371;
			
			// aapt resource value: 0x7f0b002c
			public const int abc_font_family_button_material = 2131427372;
			
			// aapt resource value: 0x7f0b002d
			public const int abc_font_family_caption_material = 2131427373;
			
			// aapt resource value: 0x7f0b002e
			public const int abc_font_family_display_1_material = 2131427374;
			
			// aapt resource value: 0x7f0b002f
			public const int abc_font_family_display_2_material = 2131427375;
			
			// aapt resource value: 0x7f0b0030
			public const int abc_font_family_display_3_material = 2131427376;
			
			// aapt resource value: 0x7f0b0031
			public const int abc_font_family_display_4_material = 2131427377;
			
			// aapt resource value: 0x7f0b0032
			public const int abc_font_family_headline_material = 2131427378;
			
			// aapt resource value: 0x7f0b0033
			public const int abc_font_family_menu_material = 2131427379;
			
			// aapt resource value: 0x7f0b0034
			public const int abc_font_family_subhead_material = 2131427380;
			
			// aapt resource value: 0x7f0b0035
			public const int abc_font_family_title_material = 2131427381;
			
			// aapt resource value: 0x7f0b001f
			public const int abc_search_hint = 2131427359;
			
			// aapt resource value: 0x7f0b0020
			public const int abc_searchview_description_clear = 2131427360;
			
			// aapt resource value: 0x7f0b0021
			public const int abc_searchview_description_query = 2131427361;
			
			// aapt resource value: 0x7f0b0022
			public const int abc_searchview_description_search = 2131427362;
			
			// aapt resource value: 0x7f0b0023
			public const int abc_searchview_description_submit = 2131427363;
			
			// aapt resource value: 0x7f0b0024
			public const int abc_searchview_description_voice = 2131427364;
			
			// aapt resource value: 0x7f0b0025
			public const int abc_shareactionprovider_share_with = 2131427365;
			
			// aapt resource value: 0x7f0b0026
			public const int abc_shareactionprovider_share_with_application = 2131427366;
			
			// aapt resource value: 0x7f0b0027
			public const int abc_toolbar_collapse_description = 2131427367;
			
			// aapt resource value: 0x7f0b0036
			public const int appbar_scrolling_view_behavior = 2131427382;
			
			// aapt resource value: 0x7f0b0037
			public const int bottom_sheet_behavior = 2131427383;
			
			// aapt resource value: 0x7f0b0038
			public const int character_counter_pattern = 2131427384;
			
			// aapt resource value: 0x7f0b003e
			public const int library_name = 2131427390;
			
			// aapt resource value: 0x7f0b0000
			public const int mr_button_content_description = 2131427328;
			
			// aapt resource value: 0x7f0b0001
			public const int mr_cast_button_connected = 2131427329;
			
			// aapt resource value: 0x7f0b0002
			public const int mr_cast_button_connecting = 2131427330;
			
			// aapt resource value: 0x7f0b0003
			public const int mr_cast_button_disconnected = 2131427331;
			
			// aapt resource value: 0x7f0b0004
			public const int mr_chooser_searching = 2131427332;
			
			// aapt resource value: 0x7f0b0005
			public const int mr_chooser_title = 2131427333;
			
			// aapt resource value: 0x7f0b0006
			public const int mr_controller_album_art = 2131427334;
			
			// aapt resource value: 0x7f0b0007
			public const int mr_controller_casting_screen = 2131427335;
			
			// aapt resource value: 0x7f0b0008
			public const int mr_controller_close_description = 2131427336;
			
			// aapt resource value: 0x7f0b0009
			public const int mr_controller_collapse_group = 2131427337;
			
			// aapt resource value: 0x7f0b000a
			public const int mr_controller_disconnect = 2131427338;
			
			// aapt resource value: 0x7f0b000b
			public const int mr_controller_expand_group = 2131427339;
			
			// aapt resource value: 0x7f0b000c
			public const int mr_controller_no_info_available = 2131427340;
			
			// aapt resource value: 0x7f0b000d
			public const int mr_controller_no_media_selected = 2131427341;
			
			// aapt resource value: 0x7f0b000e
			public const int mr_controller_pause = 2131427342;
			
			// aapt resource value: 0x7f0b000f
			public const int mr_controller_play = 2131427343;
			
			// aapt resource value: 0x7f0b0010
			public const int mr_controller_stop = 2131427344;
			
			// aapt resource value: 0x7f0b0011
			public const int mr_controller_stop_casting = 2131427345;
			
			// aapt resource value: 0x7f0b0012
			public const int mr_controller_volume_slider = 2131427346;
			
			// aapt resource value: 0x7f0b0013
			public const int mr_system_route_name = 2131427347;
			
			// aapt resource value: 0x7f0b0014
			public const int mr_user_route_category_name = 2131427348;
			
			// aapt resource value: 0x7f0b0039
			public const int password_toggle_content_description = 2131427385;
			
			// aapt resource value: 0x7f0b003a
			public const int path_password_eye = 2131427386;
			
			// aapt resource value: 0x7f0b003b
			public const int path_password_eye_mask_strike_through = 2131427387;
			
			// aapt resource value: 0x7f0b003c
			public const int path_password_eye_mask_visible = 2131427388;
			
			// aapt resource value: 0x7f0b003d
			public const int path_password_strike_through = 2131427389;
			
			// aapt resource value: 0x7f0b0028
			public const int search_menu_title = 2131427368;
			
			// aapt resource value: 0x7f0b0029
			public const int status_bar_notification_info_overflow = 2131427369;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
