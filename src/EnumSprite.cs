/// <summary>
/// Names sprite indices by screen group as the enum SPR, cast to int to pick an image from a sprite
/// set. Each group restarts its numbering at zero, so many members share an underlying value. A
/// number is only meaningful alongside the set it was written for. Because of the shared values,
/// converting an SPR back to a name (ToString, Enum.GetName) may return a member from another
/// group. Comparing two SPR values only tells whether their indices match, not whether they are the
/// same sprite.
/// </summary>
public class EnumSprite
{
    /// <summary>
    /// C# allows duplicate enum values, so this compiles even though, for example,
    /// SPR_title_new_game, SPR_title_scr, SPR_shadow, SPR_location_window and SPR_big_face1 are all
    /// 0.
    /// </summary>
    public enum SPR
    {
        /// <summary>
        /// The four title buttons take 0–3, and their dimmed variants follow in the same order.
        /// </summary>
        SPR_title_new_game = 0,
        SPR_title_continue = 1,
        SPR_title_options = 2,
        SPR_title_tutorial = 3,
        /// <summary>
        /// Each _off member is its lit counterpart plus 4, for example SPR_title_options (2) + 4 =
        /// SPR_title_options_off (6).
        /// </summary>
        SPR_title_new_game_off = 4,
        SPR_title_continue_off = 5,
        SPR_title_options_off = 6,
        SPR_title_tutorial_off = 7,

        /// <summary>
        /// The title screen group has this single member at index 0.
        /// </summary>
        SPR_title_scr = 0,

        /// <summary>
        /// This group runs 0–12 and covers shadow, cursors, grid tiles and the four arrow pieces.
        /// </summary>
        SPR_shadow = 0,
        SPR_cursor1 = 1,
        SPR_cursor2 = 2,
        SPR_grid1 = 3,
        SPR_grid2 = 4,
        SPR_grid3 = 5,
        SPR_grid4 = 6,
        SPR_grid5 = 7,
        SPR_grid_actionbreak = 8,
        SPR_grid_arrow_start = 9,
        SPR_grid_arrow_straight = 10,
        SPR_grid_arrow_curve = 11,
        SPR_grid_arrow_end = 12,

        /// <summary>
        /// This group runs from 0 to 110 and holds windows, input-device glyphs, digits, status
        /// labels, weapon icons and panels.
        /// </summary>
        SPR_location_window = 0,
        SPR_talk_window = 1,
        SPR_talk_name_left = 2,
        SPR_talk_name_right = 3,

        //Input Device
        SPR_joy_a = 4,
        SPR_joy_b = 5,
        SPR_joy_y = 6,
        SPR_joy_x = 7,
        SPR_joy_bullet = 8,
        SPR_wood_bullet = 9,
        SPR_joy_l = 10,
        SPR_joy_r = 11,
        SPR_joy_start = 12,
        SPR_joy_select = 13,
        SPR_esc = 14,
        SPR_mouse_left = 15,
        SPR_mouse_right = 16,
        SPR_scroll_wheel = 17,
        SPR_joy_up = 18,
        SPR_joy_down = 19,
        SPR_joy_left = 20,
        SPR_joy_right = 21,
        SPR_joy_all_direction = 22,

        /// <summary>
        /// The trailing note reserves 23 to 32, ten slots. No other member takes those values,
        /// which is why SPR_number_plus starts at 33.
        /// </summary>
        SPR_number = 23, //23 to 32
        SPR_number_plus = 33,
        SPR_number_x = 34,
        SPR_number_minus = 35,
        SPR_number_percent = 36,
        SPR_help_bar = 37,
        SPR_turn_bar = 38,
        SPR_medium_frame = 39,
        SPR_small_frame = 40,
        SPR_player_turn = 41,
        SPR_eneny_turn = 42,
        SPR_button_light_blue = 43,
        SPR_button_dark_blue = 44,
        SPR_button_red = 45,
        SPR_command_window = 46,
        SPR_window1_left = 47,
        SPR_window1_right = 48,
        SPR_window1_top = 49,
        SPR_window1_bottom = 50,
        SPR_window1_corner_top_left = 51,
        SPR_window1_corner_top_right = 52,
        SPR_window1_corner_bottom_left = 53,
        SPR_window1_corner_bottom_right = 54,
        SPR_window1_panel = 55,

        SPR_window3_left = 56,
        SPR_window3_right = 57,
        SPR_window3_corner_top_left = 58,
        SPR_window3_corner_top_right = 59,
        SPR_window3_corner_bottom_left = 60,
        SPR_window3_corner_bottom_right = 61,
        SPR_window3_top = 62,
        SPR_window3_bottom = 63,
        SPR_window3_panel = 64,

        SPR_hp_bar = 65,
        SPR_hp_separator = 66,
        SPR_ap_mp_text = 67,
        SPR_class_level_bar = 68,
        SPR_mov = 69,
        SPR_xAP = 70,
        SPR_aptitude_panel = 71,
        SPR_type = 72,
        SPR_hp = 73,
        SPR_class = 74,
        SPR_lv = 75,
        SPR_xp = 76,
        SPR_attack = 77,
        SPR_counter_attack = 78,
        SPR_ap = 79,
        SPR_blue_frame = 80,
        SPR_red_frame = 81,
        SPR_str = 82,
        SPR_def = 83,
        SPR_dex = 84,
        SPR_int = 85,
        SPR_luk = 86,
        SPR_sth = 87,
        SPR_awr = 88,
        SPR_spd = 89,
        SPR_line_separator = 90,
        SPR_total_bar = 91,
        SPR_loading_gear = 92,

        SPR_header_left = 93,
        SPR_header_center = 94,
        SPR_header_right = 95,

        SPR_attack_gun = 96,
        SPR_attack_hallbard = 97,
        SPR_attack_fist = 98,
        SPR_attack_knife = 99,
        SPR_attack_magic = 100,
        SPR_attack_sword = 101,
        SPR_attack_axe = 102,
        SPR_attack_window_header = 103,
        SPR_attack_window_skill_bar = 104,
        SPR_attack_window_button_bar = 105,

        SPR_item_window_header = 106,

        SPR_gameover = 107,

        SPR_status_octo = 108,
        SPR_all_faces = 109,
        SPR_all_items = 110,

        //Big Face Sprite
        SPR_big_face1 = 0,
        SPR_big_face2 = 1,
        SPR_big_shield = 2,
        SPR_big_action = 3,
        SPR_big_break = 4,

    }
}
