/*
 * Keeps one shared, name-keyed cache of every bitmap the controls draw, filled once from the
 * AppTierMainResource and UpdateResources classes when the single instance is first built.
 * GetInstance builds that instance lazily on the first call, and the static GetImage goes through
 * it, so callers never construct the class. Each bitmap is stored under a string key through Add,
 * which refuses a key that is already taken, so a repeated key fails the whole constructor and
 * with it the first GetImage call. Lookups are exact and case-sensitive, and a key with no entry
 * gives back one shared 1x1 transparent bitmap instead of null, so drawing code can use the result
 * without checking it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging ;
using System.Resources;
using System.Windows.Forms ; 
using com.precise.shared.Shared ;
using com.precise.update;

namespace com.precise.shared.BaseControls
{
	/// <summary>
	/// Summary description for ImageHandler.
	/// </summary>

	public class ImageManager
	{

		/// <summary>
		/// Holds the one instance; it stays null until the first GetInstance call, and the whole
		/// table is loaded at that moment.
		/// </summary>
		private static ImageManager m_instance;
		/// <summary>
		/// Maps string keys to Bitmap values; Hashtable compares string keys by value and case, so
		/// "Wizard_top" and "Wizard_Top" would be different keys.
		/// </summary>
		private Hashtable m_images;
        /// <summary>
        /// Fallback for unknown keys; one object is handed to every caller that misses, so changing
        /// it affects all of them.
        /// </summary>
        private Bitmap m_empty;
        private ImageManager()
		{
            // A 1x1 32-bit ARGB bitmap starts fully transparent, so drawing it where an image was
            // expected leaves no visible mark.
            m_empty = new Bitmap(1, 1, PixelFormat.Format32bppArgb);
			m_images=new Hashtable();

            // Most buttons get four entries: a base key plus the same key with _CLICK, _DISABLED
            // and _HOVER appended, one bitmap per visual state.
            Add("BUTTON", AppTierMainResource.button);
            Add("BUTTON_CLICK", AppTierMainResource.button_c);
            Add("BUTTON_DISABLED", AppTierMainResource.button_d);
            Add("BUTTON_HOVER", AppTierMainResource.button_h);

            Add("browse_BUTTON", UpdateResources.browse_button);
            Add("browse_BUTTON_CLICK", UpdateResources.browse_button_c);
            Add("browse_BUTTON_DISABLED", UpdateResources.browse_button_d);
            Add("browse_BUTTON_HOVER", UpdateResources.browse_button_h);

            Add("apptier_BUTTON", AppTierMainResource.draw_btn_add);
            Add("apptier_BUTTON_CLICK", AppTierMainResource.draw_btn_add_c);
            Add("apptier_BUTTON_DISABLED", AppTierMainResource.draw_btn_add_d);
            Add("apptier_BUTTON_HOVER", AppTierMainResource.draw_btn_add_h);
            
            Add("min_BUTTON", UpdateResources.min_button);
            Add("min_BUTTON_CLICK", UpdateResources.min_button_c);
            // The disabled key reuses the normal min_button bitmap, so a disabled min button looks
            // the same as an enabled one.
            Add("min_BUTTON_DISABLED", UpdateResources.min_button);
            Add("min_BUTTON_HOVER", UpdateResources.min_button_h);

            Add("max_BUTTON", UpdateResources.max_button);
            Add("max_BUTTON_CLICK", UpdateResources.max_button_c);
            // As with min, the max button's disabled entry points at the normal bitmap.
            Add("max_BUTTON_DISABLED", UpdateResources.max_button);
            Add("max_BUTTON_HOVER", UpdateResources.max_button_h);

            Add("right_BUTTON", UpdateResources.right_button);
            Add("right_BUTTON_CLICK", UpdateResources.right_button_c);
            Add("right_BUTTON_DISABLED", UpdateResources.right_button_d);
            Add("right_BUTTON_HOVER", UpdateResources.right_button_h);

            Add("left_BUTTON", UpdateResources.left_button);
            Add("left_BUTTON_CLICK", UpdateResources.left_button_c);
            Add("left_BUTTON_DISABLED", UpdateResources.left_button_d);
            Add("left_BUTTON_HOVER", UpdateResources.left_button_h);

            Add("left_all_BUTTON", UpdateResources.left_all_button);
            Add("left_all_BUTTON_CLICK", UpdateResources.left_all_button_c);
            Add("left_all_BUTTON_DISABLED", UpdateResources.left_all_button_d);
            Add("left_all_BUTTON_HOVER", UpdateResources.left_all_button_h);

            // All four strech states share one bitmap, so this button shows no state change.
            Add("strech_BUTTON", UpdateResources.strech);
            Add("strech_BUTTON_CLICK", UpdateResources.strech);
            Add("strech_BUTTON_DISABLED", UpdateResources.strech);
            Add("strech_BUTTON_HOVER", UpdateResources.strech);

            Add("main_top", UpdateResources.main_top);
            Add("main_left_bar", UpdateResources.left_bar);

            Add("step_current", UpdateResources.step_current);
            Add("step_done", UpdateResources.step_done);
            Add("step_wait", UpdateResources.step_wait);

            /*Table*/
            Add("filter_on", UpdateResources.filter_on);
            Add("filter_off", UpdateResources.filter_off);
                        
            /*Actions view*/
            Add("ACTION_ITEMS_STATUS_WAIT", UpdateResources.action_pending);
            Add("ACTION_ITEMS_STATUS_ERROR", UpdateResources.action_failed);
            Add("ACTION_ITEMS_STATUS_DONE", UpdateResources.action_done);
            // Keys that end in true or false carry that word in lower case; a lookup built from a
            // boolean must produce exactly this text to find the entry.
            Add("ACTION_ITEMS_BLOCKING_true", UpdateResources.red);
            Add("ACTION_ITEMS_EXECUTABLE_true", UpdateResources.executable);

            /*Blocking notice*/
            Add("BLOCKING_ACTION_ITEM", AppTierMainResource.blocking_action_item);

            /*Server Status*/
            Add("SERVER_STATUS_FAILED", UpdateResources.server_status_failed);
            Add("SERVER_STATUS_COMPLETED", UpdateResources.server_status_completed);
            Add("SERVER_STATUS_APPLYING", UpdateResources.server_status_applying);

            /*Web Server Ports*/
            Add("WEB_PORTS_SSL_true", UpdateResources.v);

            /*Select App Type Side Icon*/
            Add("SIDE_ICON_T", UpdateResources.v);

            /*Indicator*/
            Add("ITEMS_INSTANCE_PREFIX_38", AppTierMainResource.action_item_indicator);
            // Two numeric suffixes map to the same indicator bitmap, so both lookups draw
            // identical images.
            Add("ITEMS_INSTANCE_PREFIX_407", AppTierMainResource.action_item_indicator);

            /*Map View*/
            Add("map_apptier_small_full", AppTierMainResource.map_apptier_small_full);
            Add("map_apptier_small", AppTierMainResource.map_apptier_small);
            Add("map_apptier_empty", AppTierMainResource.map_apptier_empty);
            Add("map_apptier_empty_selected", AppTierMainResource.map_apptier_empty_selected);
            Add("map_apptier_empty_action", AppTierMainResource.map_apptier_empty_action);
            Add("map_apptier_empty_recommend", AppTierMainResource.map_apptier_empty_recommend);
            Add("map_apptier_full", AppTierMainResource.map_apptier_full);
            Add("map_apptier_full_action", AppTierMainResource.map_apptier_full_action);
            Add("map_apptier_full_action_recommend", AppTierMainResource.map_apptier_full_action_recommend);
            Add("map_apptier_full_recommend", AppTierMainResource.map_apptier_full_recommend);
            Add("draw_x", AppTierMainResource.draw_x);
            Add("draw_dot", AppTierMainResource.draw_dot);
            // The save_to_disk button keys are filled from the draw_btn_type resources; the key
            // name and the resource name do not have to match.
            Add("save_to_disk_BUTTON", AppTierMainResource.draw_btn_type);
            Add("save_to_disk_BUTTON_CLICK", AppTierMainResource.draw_btn_type_c);
            Add("save_to_disk_BUTTON_DISABLED", AppTierMainResource.draw_btn_type_d);
            Add("save_to_disk_BUTTON_HOVER", AppTierMainResource.draw_btn_type_h);
            Add("down_arrow_BUTTON", AppTierMainResource.arrow_button);
            Add("down_arrow_BUTTON_CLICK", AppTierMainResource.arrow_button_c);
            Add("down_arrow_BUTTON_DISABLED", AppTierMainResource.arrow_button_d);
            Add("down_arrow_BUTTON_HOVER", AppTierMainResource.arrow_button_h);

            Add("conntect_apptier_arrow_BUTTON", AppTierMainResource.draw_btn_connect);
            Add("conntect_apptier_arrow_BUTTON_CLICK", AppTierMainResource.draw_btn_connect_c);
            Add("conntect_apptier_arrow_BUTTON_DISABLED", AppTierMainResource.draw_btn_connect_d);
            Add("conntect_apptier_arrow_BUTTON_HOVER", AppTierMainResource.draw_btn_connect_h);

            Add("application_legend_arrow", AppTierMainResource.button_legend);
            Add("application_legend_explain", AppTierMainResource.legend_explain);
            Add("application_left", AppTierMainResource.application_left);
            Add("application_step", AppTierMainResource.application_step);
            Add("application_step_bar_title", AppTierMainResource.step_bar_title);
            Add("application_step_bar_title_small", AppTierMainResource.step_bar_title_small);
            Add("application_step_bar_indent", AppTierMainResource.step_bar_indent);
            Add("application_step_bar_indent_small", AppTierMainResource.step_bar_indent_small);

            Add("application_step_bar_indent_hover", AppTierMainResource.step_bar_indent_hover);
            Add("application_step_bar_indent_small_hover", AppTierMainResource.step_bar_indent_small_hover);

            Add("application_step_bar_indent_selected", AppTierMainResource.step_bar_indent_selected);
            Add("application_step_bar_indent_selected_small", AppTierMainResource.step_bar_indent_selected_small);
            Add("application_step_bar_title_selected", AppTierMainResource.step_bar_title_selected);
            Add("application_step_bar_title_selected_small", AppTierMainResource.step_bar_title_selected_small);

            Add("application_step_empty", AppTierMainResource.step_status_empty);
            Add("application_step_full", AppTierMainResource.step_status_full);
            Add("application_step_recommend", AppTierMainResource.step_status_recommend);
            Add("application_step_action_item", AppTierMainResource.step_status_action_item);

            // This key uses hyphens where most neighbouring keys use underscores, and a lookup has
            // to match it character for character.
            Add("application-user-defined", AppTierMainResource.application_user_defined);

            Add("application_type_shadow_height", AppTierMainResource.application_type_shadow_height);
            Add("application_type_shadow_width", AppTierMainResource.application_type_shadow_width);

            // The left, center and right part buttons list their states in a different order
            // (hover before disabled); order does not matter because every key is distinct.
            Add("left_part_BUTTON", AppTierMainResource.button_Left);
            Add("left_part_BUTTON_CLICK", AppTierMainResource.button_Left_press);
            Add("left_part_BUTTON_HOVER", AppTierMainResource.button_Left_mo);
            Add("left_part_BUTTON_DISABLED", AppTierMainResource.button_Left_disable);

            Add("center_part_BUTTON", AppTierMainResource.button_Center);
            Add("center_part_BUTTON_CLICK", AppTierMainResource.button_Center_press);
            Add("center_part_BUTTON_HOVER", AppTierMainResource.button_Center_mo);
            Add("center_part_BUTTON_DISABLED", AppTierMainResource.button_Center_disable);

            Add("right_part_BUTTON", AppTierMainResource.button_Right);
            Add("right_part_BUTTON_CLICK", AppTierMainResource.button_Right_press);
            Add("right_part_BUTTON_HOVER", AppTierMainResource.button_Right_mo);
            Add("right_part_BUTTON_DISABLED", AppTierMainResource.button_Right_disable);

            Add("checkbox_clear_disable", AppTierMainResource.checkbox_clear_disable);
            Add("checkbox_clear_enable", AppTierMainResource.checkbox_clear_enable);
            Add("checkbox_select_enable", AppTierMainResource.checkbox_select);
            Add("checkbox_select_disable", AppTierMainResource.checkbox_select_disable);

            Add("radio_d", AppTierMainResource.radio_d);
            Add("radio", AppTierMainResource.radio);
            Add("radio_s", AppTierMainResource.radio_s);
            Add("radio_s_d", AppTierMainResource.radio_s_d);

            /*New Instance */
            Add("Wizard_top", AppTierMainResource.Wizard_Top);
            Add("Wizard_side", AppTierMainResource.Wizard_Side);
            Add("Wizard_Step", AppTierMainResource.Wizard_Step);
            Add("Wizard_Server_top", AppTierMainResource.Wizard_Server_Top);
            Add("Wizard_Server_Step", AppTierMainResource.Wizard_Server_Step);
            Add("PROGRESS_FRAME_LEFT", AppTierMainResource.progressFrameLeft);
            Add("PROGRESS_FRAME_RIGHT", AppTierMainResource.progressFrameRight);
            Add("PROGRESS_FRAME_CENTER", AppTierMainResource.progressFrameCenter);


            Add("dropdown_Right_BUTTON", AppTierMainResource.dropdown_Right);
            Add("dropdown_Right_BUTTON_CLICK", AppTierMainResource.dropdown_Right_press);
            Add("dropdown_Right_BUTTON_DISABLED", AppTierMainResource.dropdown_Right_disable);
            Add("dropdown_Right_BUTTON_HOVER", AppTierMainResource.dropdown_Right_mo);

            // The file browser keys append true or false directly to the prefix with no separator.
            Add("FileBrowserFileTypetrue", AppTierMainResource.file_type_folder);
            Add("FileBrowserFileTypefalse", AppTierMainResource.file_type_file);

        }

        /// <summary>
        /// Any string is accepted as a key. A key whose stored bitmap is null counts as free, so a
        /// second Add with that key replaces it instead of throwing.
        /// </summary>
        private void Add(string key, System.Drawing.Bitmap bitmap)
        {
            // The Hashtable indexer returns null for a missing key rather than throwing, which
            // makes this a plain existence test.
            if (m_images[key] != null)
                throw new Exception("image key " + key + " already exists");
            m_images[key] = bitmap;
        }

        /// <summary>
        /// get a singleton of the image handler class
        /// </summary>
        /// <returns>the image handler</returns>
		public static ImageManager GetInstance()
		{
			// Lazy creation: the constructor, and every resource load it does, runs only on the
			// first call. Later calls return the same object.
			if(m_instance==null)
				m_instance=new ImageManager();
			return m_instance;
		}
        
        /// <summary>
        /// get the loaded image with the Name 
        /// if it doesn't exist an empty image is returned
        /// </summary>
        /// <param name="Name">to find</param>
        /// <returns>the image</returns>
        public Bitmap GetLoadedImage(string Name)
        {
            // The Hashtable holds plain objects, so the value is cast back to Bitmap; a null key
            // makes the Hashtable indexer throw ArgumentNullException.
            Bitmap toReturn = (Bitmap)m_images[Name];
            // A missing key, or a key stored with a null bitmap, falls back to m_empty.
            if (toReturn == null)
                return m_empty;
            return toReturn;
        }

        /// <summary>
        /// get the loaded image with the Name 
        /// if it doesn't exist an empty image is returned
        /// </summary>
        /// <param name="Name">to find</param>
        /// <returns>the image</returns>
        public static Bitmap GetImage(string Name)
        {
            // Static shortcut used by drawing code such as the filter header, for example
            // GetImage("filter_on").
            return GetInstance().GetLoadedImage(Name);
        }
   }
}
