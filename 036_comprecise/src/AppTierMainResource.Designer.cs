namespace com.precise
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class AppTierMainResource {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppTierMainResource() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.precise.AppTierMainResource", typeof(AppTierMainResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static System.Drawing.Bitmap action_item_indicator {
            get {
                object obj = ResourceManager.GetObject("action_item_indicator", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap action_items_legned {
            get {
                object obj = ResourceManager.GetObject("action_items_legned", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap application_left {
            get {
                object obj = ResourceManager.GetObject("application_left", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap application_step {
            get {
                object obj = ResourceManager.GetObject("application_step", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap application_type_shadow_height {
            get {
                object obj = ResourceManager.GetObject("application_type_shadow_height", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap application_type_shadow_width {
            get {
                object obj = ResourceManager.GetObject("application_type_shadow_width", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap application_user_defined {
            get {
                object obj = ResourceManager.GetObject("application_user_defined", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap arrow_button {
            get {
                object obj = ResourceManager.GetObject("arrow_button", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap arrow_button_c {
            get {
                object obj = ResourceManager.GetObject("arrow_button_c", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap arrow_button_d {
            get {
                object obj = ResourceManager.GetObject("arrow_button_d", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap arrow_button_h {
            get {
                object obj = ResourceManager.GetObject("arrow_button_h", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.IO.UnmanagedMemoryStream bell {
            get {
                return ResourceManager.GetStream("bell", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap blocking_action_item {
            get {
                object obj = ResourceManager.GetObject("blocking_action_item", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button {
            get {
                object obj = ResourceManager.GetObject("button", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button_c {
            get {
                object obj = ResourceManager.GetObject("button_c", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button_Center {
            get {
                object obj = ResourceManager.GetObject("button_Center", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button_Center_disable {
            get {
                object obj = ResourceManager.GetObject("button_Center_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button_Center_mo {
            get {
                object obj = ResourceManager.GetObject("button_Center_mo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button_Center_press {
            get {
                object obj = ResourceManager.GetObject("button_Center_press", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button_d {
            get {
                object obj = ResourceManager.GetObject("button_d", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button_f {
            get {
                object obj = ResourceManager.GetObject("button_f", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button_h {
            get {
                object obj = ResourceManager.GetObject("button_h", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button_Left {
            get {
                object obj = ResourceManager.GetObject("button_Left", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button_Left_disable {
            get {
                object obj = ResourceManager.GetObject("button_Left_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button_Left_mo {
            get {
                object obj = ResourceManager.GetObject("button_Left_mo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button_Left_press {
            get {
                object obj = ResourceManager.GetObject("button_Left_press", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button_legend {
            get {
                object obj = ResourceManager.GetObject("button_legend", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button_Right {
            get {
                object obj = ResourceManager.GetObject("button_Right", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button_Right_disable {
            get {
                object obj = ResourceManager.GetObject("button_Right_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button_Right_mo {
            get {
                object obj = ResourceManager.GetObject("button_Right_mo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap button_Right_press {
            get {
                object obj = ResourceManager.GetObject("button_Right_press", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap checkbox_clear_disable {
            get {
                object obj = ResourceManager.GetObject("checkbox_clear_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap checkbox_clear_enable {
            get {
                object obj = ResourceManager.GetObject("checkbox_clear_enable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap checkbox_select {
            get {
                object obj = ResourceManager.GetObject("checkbox_select", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap checkbox_select_disable {
            get {
                object obj = ResourceManager.GetObject("checkbox_select_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap detecting {
            get {
                object obj = ResourceManager.GetObject("detecting", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap draw_btn_add {
            get {
                object obj = ResourceManager.GetObject("draw_btn_add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap draw_btn_add_c {
            get {
                object obj = ResourceManager.GetObject("draw_btn_add_c", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap draw_btn_add_d {
            get {
                object obj = ResourceManager.GetObject("draw_btn_add_d", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap draw_btn_add_h {
            get {
                object obj = ResourceManager.GetObject("draw_btn_add_h", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap draw_btn_connect {
            get {
                object obj = ResourceManager.GetObject("draw_btn_connect", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap draw_btn_connect_c {
            get {
                object obj = ResourceManager.GetObject("draw_btn_connect_c", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap draw_btn_connect_d {
            get {
                object obj = ResourceManager.GetObject("draw_btn_connect_d", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap draw_btn_connect_h {
            get {
                object obj = ResourceManager.GetObject("draw_btn_connect_h", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap draw_btn_type {
            get {
                object obj = ResourceManager.GetObject("draw_btn_type", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap draw_btn_type_c {
            get {
                object obj = ResourceManager.GetObject("draw_btn_type_c", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap draw_btn_type_d {
            get {
                object obj = ResourceManager.GetObject("draw_btn_type_d", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap draw_btn_type_h {
            get {
                object obj = ResourceManager.GetObject("draw_btn_type_h", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap draw_dot {
            get {
                object obj = ResourceManager.GetObject("draw_dot", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap draw_x {
            get {
                object obj = ResourceManager.GetObject("draw_x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap dropdown_Right {
            get {
                object obj = ResourceManager.GetObject("dropdown_Right", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap dropdown_Right_disable {
            get {
                object obj = ResourceManager.GetObject("dropdown_Right_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap dropdown_Right_mo {
            get {
                object obj = ResourceManager.GetObject("dropdown_Right_mo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap dropdown_Right_press {
            get {
                object obj = ResourceManager.GetObject("dropdown_Right_press", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon error {
            get {
                object obj = ResourceManager.GetObject("error", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_type_file {
            get {
                object obj = ResourceManager.GetObject("file_type_file", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap file_type_folder {
            get {
                object obj = ResourceManager.GetObject("file_type_folder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon i3_bluAppicon_256 {
            get {
                object obj = ResourceManager.GetObject("i3_bluAppicon_256", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap legend_explain {
            get {
                object obj = ResourceManager.GetObject("legend_explain", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap map_apptier_empty {
            get {
                object obj = ResourceManager.GetObject("map_apptier_empty", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap map_apptier_empty_action {
            get {
                object obj = ResourceManager.GetObject("map_apptier_empty_action", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap map_apptier_empty_recommend {
            get {
                object obj = ResourceManager.GetObject("map_apptier_empty_recommend", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap map_apptier_empty_selected {
            get {
                object obj = ResourceManager.GetObject("map_apptier_empty_selected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap map_apptier_full {
            get {
                object obj = ResourceManager.GetObject("map_apptier_full", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap map_apptier_full_action {
            get {
                object obj = ResourceManager.GetObject("map_apptier_full_action", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap map_apptier_full_action_recommend {
            get {
                object obj = ResourceManager.GetObject("map_apptier_full_action_recommend", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap map_apptier_full_recommend {
            get {
                object obj = ResourceManager.GetObject("map_apptier_full_recommend", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap map_apptier_small {
            get {
                object obj = ResourceManager.GetObject("map_apptier_small", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap map_apptier_small_full {
            get {
                object obj = ResourceManager.GetObject("map_apptier_small_full", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap progressFrame {
            get {
                object obj = ResourceManager.GetObject("progressFrame", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap progressFrameCenter {
            get {
                object obj = ResourceManager.GetObject("progressFrameCenter", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap progressFrameLeft {
            get {
                object obj = ResourceManager.GetObject("progressFrameLeft", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap progressFrameRight {
            get {
                object obj = ResourceManager.GetObject("progressFrameRight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap radio {
            get {
                object obj = ResourceManager.GetObject("radio", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap radio_d {
            get {
                object obj = ResourceManager.GetObject("radio_d", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap radio_s {
            get {
                object obj = ResourceManager.GetObject("radio_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap radio_s_d {
            get {
                object obj = ResourceManager.GetObject("radio_s_d", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap step_bar_indent {
            get {
                object obj = ResourceManager.GetObject("step_bar_indent", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap step_bar_indent_hover {
            get {
                object obj = ResourceManager.GetObject("step_bar_indent_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap step_bar_indent_selected {
            get {
                object obj = ResourceManager.GetObject("step_bar_indent_selected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap step_bar_indent_selected_small {
            get {
                object obj = ResourceManager.GetObject("step_bar_indent_selected_small", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap step_bar_indent_small {
            get {
                object obj = ResourceManager.GetObject("step_bar_indent_small", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap step_bar_indent_small_hover {
            get {
                object obj = ResourceManager.GetObject("step_bar_indent_small_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap step_bar_title {
            get {
                object obj = ResourceManager.GetObject("step_bar_title", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap step_bar_title_selected {
            get {
                object obj = ResourceManager.GetObject("step_bar_title_selected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap step_bar_title_selected_small {
            get {
                object obj = ResourceManager.GetObject("step_bar_title_selected_small", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap step_bar_title_small {
            get {
                object obj = ResourceManager.GetObject("step_bar_title_small", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap step_status_action_item {
            get {
                object obj = ResourceManager.GetObject("step_status_action_item", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap step_status_empty {
            get {
                object obj = ResourceManager.GetObject("step_status_empty", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap step_status_full {
            get {
                object obj = ResourceManager.GetObject("step_status_full", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap step_status_recommend {
            get {
                object obj = ResourceManager.GetObject("step_status_recommend", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap validation_error_devx {
            get {
                object obj = ResourceManager.GetObject("validation_error_devx", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon validation_error_precise {
            get {
                object obj = ResourceManager.GetObject("validation_error_precise", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Wizard_Server_Step {
            get {
                object obj = ResourceManager.GetObject("Wizard_Server_Step", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Wizard_Server_Top {
            get {
                object obj = ResourceManager.GetObject("Wizard_Server_Top", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Wizard_Side {
            get {
                object obj = ResourceManager.GetObject("Wizard_Side", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Wizard_Step {
            get {
                object obj = ResourceManager.GetObject("Wizard_Step", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Wizard_Top {
            get {
                object obj = ResourceManager.GetObject("Wizard_Top", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
