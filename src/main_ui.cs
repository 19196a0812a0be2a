/*
 * Runs a main-menu garage screen from mouse input. Each frame, Update casts a ray from camera_ui
 * through the pointer and acts when the mouse button is released over one of the assigned objects.
 * Most branches switch panels through close_all_bar and normal_bar_state. Purchase branches
 * compare player_data balances with a price from main_ui_zalei, then start a coroutine on
 * player_data_download or server_manager, or play error_sound and open a top-up panel. Settings
 * toggles and sliders write both PlayerPrefs and player_data. Tank cycling calls refresh_data,
 * which sets button visibility, and then show_tank.change_tank.
 */
using System;
using UnityEngine;

[Serializable]
public class main_ui : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Camera whose ScreenPointToRay turns the pointer position into the ray that Update casts. A
    /// release only does something when the first collider hit belongs to one of the GameObject
    /// fields below.
    /// </summary>
    public UnityEngine.Camera camera_ui;
    /// <summary>
    /// Each of these clickable objects is compared by reference with hit.collider.gameObject, so
    /// its collider must sit on this exact GameObject and not on a child or parent. An object that
    /// is inactive has no active collider, so the ray can't hit it and it can't trigger its branch.
    /// </summary>
    public UnityEngine.GameObject button_fuel_add;
    public UnityEngine.GameObject button_coin_add;
    public UnityEngine.GameObject button_gem_add;
    public UnityEngine.GameObject button_iap_coin_back;
    public UnityEngine.GameObject button_iap_gem_back;
    public UnityEngine.GameObject button_refill_back;
    public UnityEngine.GameObject button_refill;
    public UnityEngine.GameObject button_setup;
    public UnityEngine.GameObject button_chat;
    public UnityEngine.GameObject button_upgrade;
    public UnityEngine.GameObject button_ammo;
    public UnityEngine.GameObject button_battle;
    /// <summary>
    /// Ammo purchase buttons. Each one checks a single balance against its own column of
    /// main_ui_zalei.cur_tank_base_data and passes its own index, 0 to 4, to buy_ammo.
    /// </summary>
    public UnityEngine.GameObject button_direct_coin;
    public UnityEngine.GameObject button_direct_gem;
    public UnityEngine.GameObject button_bomb_coin;
    public UnityEngine.GameObject button_bomb_gem;
    public UnityEngine.GameObject button_nuke_gem;
    /// <summary>
    /// Stat upgrade buttons. Their prices are read from text on main_ui_zalei's text meshes, not
    /// from cur_tank_base_data, so each price is whatever that mesh currently shows.
    /// </summary>
    public UnityEngine.GameObject button_armor;
    public UnityEngine.GameObject button_speed;
    public UnityEngine.GameObject button_reload;
    public UnityEngine.GameObject button_damage;
    /// <summary>
    /// Action buttons that refresh_data shows and hides per tank. The buy, repair and finish-repair
    /// buttons also hide themselves when their coroutine starts.
    /// </summary>
    public UnityEngine.GameObject button_finish_upgrade;
    public UnityEngine.GameObject button_buy;
    public UnityEngine.GameObject button_repair;
    public UnityEngine.GameObject button_finish_repair;
    public UnityEngine.GameObject button_next;
    public UnityEngine.GameObject button_previous;
    /// <summary>
    /// Shown instead of the buy button when player_exp is below the experience column of an unowned
    /// tank. Only refresh_data switches it.
    /// </summary>
    public UnityEngine.GameObject exp_limit_bar;
    public UnityEngine.GameObject button_gametype_back;
    public UnityEngine.GameObject button_deathmatch;
    public UnityEngine.GameObject button_teamfight;
    public UnityEngine.GameObject button_legionswar;
    public UnityEngine.GameObject button_server_back;
    public UnityEngine.GameObject button_host;
    public UnityEngine.GameObject button_refresh_server;
    /// <summary>
    /// Settings colliders. The invert and music colliders act as toggles. The sensitivity and
    /// graphic colliders act as slider tracks, and the hit's x in their local space is saved.
    /// </summary>
    public UnityEngine.GameObject collider_invert_y;
    public UnityEngine.GameObject collider_music;
    public UnityEngine.GameObject collider_sensitivity;
    public UnityEngine.GameObject collider_graphic;
    /// <summary>
    /// The active flag of each mark is the toggle state. Update reads it to choose the next stored
    /// value, so the mark and the saved preference must stay in step.
    /// </summary>
    public UnityEngine.GameObject invert_y_mark;
    public UnityEngine.GameObject music_mark;
    /// <summary>
    /// Slider knobs. Only their world x is moved to the hit point; y and z stay where they were
    /// placed.
    /// </summary>
    public UnityEngine.GameObject sensitivity;
    public UnityEngine.GameObject graphic;
    /// <summary>
    /// Local-space hit points on the two tracks from the latest release. They are kept as public
    /// fields, but only x plus 0.5 is saved.
    /// </summary>
    public UnityEngine.Vector3 sens_pos_local;
    public UnityEngine.Vector3 graphic_pos_local;
    /// <summary>
    /// Panels hidden together by close_all_bar. normal_bar_state then brings back main_button_bar,
    /// tank_info_bar and tank_button_collect.
    /// </summary>
    public UnityEngine.GameObject main_button_bar;
    public UnityEngine.GameObject iap_coin_bar;
    public UnityEngine.GameObject iap_gem_bar;
    public UnityEngine.GameObject refill_bar;
    public UnityEngine.GameObject gametype_bar;
    public UnityEngine.GameObject server_bar;
    public UnityEngine.GameObject ammo_bar;
    public UnityEngine.GameObject upgrade_bar;
    public UnityEngine.GameObject tank_button_collect;
    public UnityEngine.GameObject tank_info_bar;
    public UnityEngine.GameObject upgrade_button_collect;
    /// <summary>
    /// player_bar and tank_state_bar are not switched anywhere in this class.
    /// </summary>
    public UnityEngine.GameObject player_bar;
    public UnityEngine.GameObject tank_state_bar;
    public UnityEngine.GameObject setup_bar;
    /// <summary>
    /// rating_bar is not in close_all_bar. Once shown, it stays up across panel changes until
    /// rat_ok or rat_back hides it.
    /// </summary>
    public UnityEngine.GameObject rating_bar;
    public UnityEngine.GameObject rat_ok;
    public UnityEngine.GameObject rat_back;
    /// <summary>
    /// main_ui_zalei supplies cur_tank_base_data and the price text meshes. Both are parsed with
    /// int.Parse on each release, and non-numeric text throws a FormatException that ends that
    /// frame's Update.
    /// </summary>
    public main_ui_zalei main_ui_zalei;
    public show_tank show_tank;
    /// <summary>
    /// The coroutines started here run on these components through StartCoroutine_Auto, so a
    /// coroutine stops if its host GameObject is deactivated or destroyed.
    /// </summary>
    public player_data_download player_data_download;
    public server_manager server_manager;
    /// <summary>
    /// Both clips play through AudioSource.PlayClipAtPoint at world position (0,0,0), not at the
    /// clicked object.
    /// </summary>
    public UnityEngine.AudioClip button_sound;
    public UnityEngine.AudioClip error_sound;
    
    /// <summary>
    /// Restores the settings panel from PlayerPrefs: the two marks and the two knob positions.
    /// Shadows and fog are not applied here; they are only set in Update's graphic branch.
    /// </summary>
    public virtual void Start()
    {
        // GetInt returns 0 for a missing key, so a fresh install shows the invert mark. Only a
        // stored 1 hides it, which matches the value Update writes when it turns the mark off.
        if (PlayerPrefs.GetInt("invert_y") == 1) {
            invert_y_mark.SetActive(false);
        }
        else {
            invert_y_mark.SetActive(true);
        }
        // The music mark is shown only for a stored 1. A missing key reads as 0 and hides it, the
        // same as the value Update writes when music is switched off.
        if (PlayerPrefs.GetInt("music") == 1) {
            music_mark.SetActive(true);
        }
        else {
            music_mark.SetActive(false);
        }
        // Maps the saved 0..1 value back to local x by subtracting 0.5, the inverse of the +0.5
        // applied when saving. For example, 0.8 gives local x 0.3, and TransformPoint converts
        // that to the world x for the knob. A missing key reads as 0.0, which puts the knob at
        // local x -0.5, the left end.
        float _collider_sens_x = collider_sensitivity.transform.TransformPoint(new UnityEngine.Vector3((PlayerPrefs.GetFloat("sensitivity") - 0.5f), 0, 0)).x;
        // Vector3 is a struct, so the position is copied, its x replaced, and the whole vector
        // assigned back. Editing transform.position.x directly would not compile.
        UnityEngine.Vector3 _sensitivity_pos_v3 = sensitivity.transform.position;
        _sensitivity_pos_v3.x = _collider_sens_x;
        sensitivity.transform.position = _sensitivity_pos_v3;
        // Uses the same inverse mapping for the graphic slider. For example, a saved 0.27 lands at
        // local x -0.23 on collider_graphic.
        float _collider_graphic_x = collider_graphic.transform.TransformPoint(new UnityEngine.Vector3((PlayerPrefs.GetFloat("graphic") - 0.5f), 0, 0)).x;
        UnityEngine.Vector3 _graphic_pos_v3 = graphic.transform.position;
        _graphic_pos_v3.x = _collider_graphic_x;
        graphic.transform.position = _graphic_pos_v3;
    }

    /// <summary>
    /// Handles the collider under the pointer within 100 units. If nothing is hit, presses and
    /// releases are ignored. Press and release are checked on separate frames, so the action
    /// follows whatever is under the pointer at release, even if the press began elsewhere.
    /// </summary>
    public virtual void Update()
    {
        // The first collider along this ray is the one tested, so any collider in front of a
        // button within range blocks it, including scene objects that aren't part of the menu.
        UnityEngine.Ray ray = camera_ui.ScreenPointToRay(Input.mousePosition);
        UnityEngine.RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100)) {
            // A press plays the click sound for any collider hit, not only buttons, and does
            // nothing more. Every action waits for the release.
            if (Input.GetMouseButtonDown(0)) {
                AudioSource.PlayClipAtPoint(button_sound, new UnityEngine.Vector3(0, 0, 0));
            }
            else {
                // The branches form one else-if chain, so a release runs at most one action. A hit
                // object that matches no field does nothing.
                if (Input.GetMouseButtonUp(0)) {
                    // Opening refill uses close_all_bar instead of normal_bar_state, so tank info
                    // and tank buttons stay hidden while the refill panel sits over the main
                    // buttons.
                    if (hit.collider.gameObject == button_fuel_add) {
                        close_all_bar();
                        main_button_bar.SetActive(true);
                        refill_bar.SetActive(true);
                    }
                    else {
                        // The coin and gem top-up panels open on top of the normal layout, which
                        // normal_bar_state resets first so only one top-up panel is ever open.
                        if (hit.collider.gameObject == button_coin_add) {
                            normal_bar_state();
                            iap_coin_bar.SetActive(true);
                        }
                        else {
                            if (hit.collider.gameObject == button_gem_add) {
                                normal_bar_state();
                                iap_gem_bar.SetActive(true);
                            }
                            else {
                                // The back buttons on the coin, gem and refill panels all restore
                                // the normal layout.
                                if (hit.collider.gameObject == button_iap_coin_back) {
                                    normal_bar_state();
                                }
                                else {
                                    if (hit.collider.gameObject == button_iap_gem_back) {
                                        normal_bar_state();
                                    }
                                    else {
                                        if (hit.collider.gameObject == button_refill_back) {
                                            normal_bar_state();
                                        }
                                        else {
                                            // Compares gems with player_data.wot_oil_price. On
                                            // success, buy_oil starts and the panel closes in the
                                            // same frame, without waiting for the coroutine's
                                            // result.
                                            if (hit.collider.gameObject == button_refill) {
                                                if (player_data.player_gem >= player_data.wot_oil_price) {
                                                    player_data_download.StartCoroutine_Auto(player_data_download.buy_oil());
                                                    normal_bar_state();
                                                }
                                                else {
                                                    // Not enough gems: the error sound plays, then the
                                                    // gem top-up panel opens in place of the refill
                                                    // panel.
                                                    AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                    normal_bar_state();
                                                    iap_gem_bar.SetActive(true);
                                                }
                                            }
                                            else {
                                                // Setup acts as a toggle. A release while setup_bar
                                                // is active returns to the normal layout; otherwise
                                                // it opens.
                                                if (hit.collider.gameObject == button_setup) {
                                                    if (setup_bar.activeSelf) {
                                                        normal_bar_state();
                                                    }
                                                    else {
                                                        // normal_bar_state turns tank_info_bar and
                                                        // tank_button_collect on, so they are switched off
                                                        // after it. Swapping the order would leave both
                                                        // visible under the setup panel.
                                                        normal_bar_state();
                                                        tank_info_bar.SetActive(false);
                                                        setup_bar.SetActive(true);
                                                        tank_button_collect.SetActive(false);
                                                    }
                                                }
                                                else {
                                                    // The mark's current state picks the next value:
                                                    // hiding it stores 1 and showing it stores -1. This
                                                    // toggle only ever writes 1 or -1, to both
                                                    // PlayerPrefs and player_data.invert_y.
                                                    if (hit.collider.gameObject == collider_invert_y) {
                                                        if (invert_y_mark.activeSelf) {
                                                            invert_y_mark.SetActive(false);
                                                            PlayerPrefs.SetInt("invert_y", 1);
                                                            player_data.invert_y = 1;
                                                        }
                                                        else {
                                                            invert_y_mark.SetActive(true);
                                                            PlayerPrefs.SetInt("invert_y", -1);
                                                            player_data.invert_y = -1;
                                                        }
                                                    }
                                                    else {
                                                        // Stores 1 when the mark becomes visible and 0 when
                                                        // it is hidden, matching how Start reads the key
                                                        // back.
                                                        if (hit.collider.gameObject == collider_music) {
                                                            if (music_mark.activeSelf) {
                                                                music_mark.SetActive(false);
                                                                PlayerPrefs.SetInt("music", 0);
                                                                player_data.music = 0;
                                                            }
                                                            else {
                                                                music_mark.SetActive(true);
                                                                PlayerPrefs.SetInt("music", 1);
                                                                player_data.music = 1;
                                                            }
                                                        }
                                                        else {
                                                            // The knob jumps to the hit's world x. The saved
                                                            // value is the hit's local x plus 0.5, so local x
                                                            // -0.5 saves 0, the centre saves 0.5 and 0.5 saves
                                                            // 1. It is written on every release on the track and
                                                            // is limited only by where the collider can be hit.
                                                            if (hit.collider.gameObject == collider_sensitivity) {
                                                                UnityEngine.Vector3 _sensitivity_pos = sensitivity.transform.position;
                                                                _sensitivity_pos.x = hit.point.x;
                                                                sensitivity.transform.position = _sensitivity_pos;
                                                                // InverseTransformPoint takes the track's scale into
                                                                // account, so values stay within 0..1 only while the
                                                                // collider's hittable extent runs from local x -0.5
                                                                // to 0.5.
                                                                sens_pos_local = collider_sensitivity.transform.InverseTransformPoint(hit.point);
                                                                PlayerPrefs.SetFloat("sensitivity", (sens_pos_local.x + 0.5f));
                                                                player_data.sensitivity = (sens_pos_local.x + 0.5f);
                                                            }
                                                            else {
                                                                // Saves the graphic slider the same way as
                                                                // sensitivity, then applies the shadow and fog
                                                                // thresholds to the current scene at once.
                                                                if (hit.collider.gameObject == collider_graphic) {
                                                                    UnityEngine.Vector3 _graphic_pos = graphic.transform.position;
                                                                    _graphic_pos.x = hit.point.x;
                                                                    graphic.transform.position = _graphic_pos;
                                                                    graphic_pos_local = collider_graphic.transform.InverseTransformPoint(hit.point);
                                                                    PlayerPrefs.SetFloat("graphic", (graphic_pos_local.x + 0.5f));
                                                                    player_data.graphic = (graphic_pos_local.x + 0.5f);
                                                                    // FindWithTag returns null when no active object has
                                                                    // the sun tag. Shadows are then left unchanged, but
                                                                    // fog is still switched below.
                                                                    UnityEngine.GameObject _sun = UnityEngine.GameObject.FindWithTag("sun");
                                                                    if (_sun != null) {
                                                                        // Below 0.3, shadows are off. At 0.3 or above, hard
                                                                        // shadows are on and QualitySettings.shadowDistance
                                                                        // is set to 40. Below 0.3 the shadow distance is
                                                                        // left as it was.
                                                                        if (!(player_data.graphic >= 0.3f)) {
                                                                            _sun.light.shadows = UnityEngine.LightShadows.None;
                                                                        }
                                                                        else {
                                                                            _sun.light.shadows = UnityEngine.LightShadows.Hard;
                                                                            QualitySettings.shadowDistance = 40;
                                                                        }
                                                                    }
                                                                    // Fog uses a lower threshold of 0.25. For example,
                                                                    // 0.27 gives fog with no shadows, 0.2 turns both
                                                                    // off, and 0.35 turns both on.
                                                                    if (!(player_data.graphic >= 0.25f)) {
                                                                        RenderSettings.fog = false;
                                                                    }
                                                                    else {
                                                                        RenderSettings.fog = true;
                                                                    }
                                                                }
                                                                else {
                                                                    // Goes through the loading scene. Setting
                                                                    // loading.levelname first is what makes that scene's
                                                                    // Start load help after unloading assets and waiting
                                                                    // 0.2 seconds, instead of whatever name was last
                                                                    // stored or the default logo.
                                                                    if (hit.collider.gameObject == button_chat) {
                                                                        loading.levelname = "help";
                                                                        Application.LoadLevel("loading");
                                                                    }
                                                                    else {
                                                                        // Upgrade acts as a toggle like setup, but
                                                                        // tank_info_bar stays visible; only the tank buttons
                                                                        // are hidden while the panel is open.
                                                                        if (hit.collider.gameObject == button_upgrade) {
                                                                            if (upgrade_bar.activeSelf) {
                                                                                normal_bar_state();
                                                                            }
                                                                            else {
                                                                                normal_bar_state();
                                                                                upgrade_bar.SetActive(true);
                                                                                tank_button_collect.SetActive(false);
                                                                            }
                                                                        }
                                                                        else {
                                                                            // Ammo uses the same toggle pattern as upgrade.
                                                                            // Opening one of these panels goes through
                                                                            // normal_bar_state, which closes the other.
                                                                            if (hit.collider.gameObject == button_ammo) {
                                                                                if (ammo_bar.activeSelf) {
                                                                                    normal_bar_state();
                                                                                }
                                                                                else {
                                                                                    normal_bar_state();
                                                                                    ammo_bar.SetActive(true);
                                                                                    tank_button_collect.SetActive(false);
                                                                                }
                                                                            }
                                                                            else {
                                                                                // Shows only the game-type panel. The main buttons
                                                                                // stay hidden until a back button or a mode choice
                                                                                // changes panels again.
                                                                                if (hit.collider.gameObject == button_battle) {
                                                                                    close_all_bar();
                                                                                    gametype_bar.SetActive(true);
                                                                                }
                                                                                else {
                                                                                    // Index 0 is paid in coins. Column 10 of
                                                                                    // cur_tank_base_data is the amount compared. For
                                                                                    // example, with column 10 at 200, 200 coins passes
                                                                                    // and 199 opens the coin top-up panel. On success
                                                                                    // the panel closes in the same frame buy_ammo
                                                                                    // starts.
                                                                                    if (hit.collider.gameObject == button_direct_coin) {
                                                                                        // The column is parsed on every release. A
                                                                                        // non-numeric entry throws a FormatException and
                                                                                        // nothing else in the branch runs.
                                                                                        if (player_data.player_coin >= int.Parse(this.main_ui_zalei.cur_tank_base_data[10])) {
                                                                                            normal_bar_state();
                                                                                            player_data_download.StartCoroutine_Auto(player_data_download.buy_ammo(0));
                                                                                        }
                                                                                        else {
                                                                                            AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                                                            normal_bar_state();
                                                                                            iap_coin_bar.SetActive(true);
                                                                                        }
                                                                                    }
                                                                                    else {
                                                                                        // Index 1 is paid in gems and compared with column
                                                                                        // 11. A shortfall opens the gem top-up panel.
                                                                                        if (hit.collider.gameObject == button_direct_gem) {
                                                                                            if (player_data.player_gem >= int.Parse(this.main_ui_zalei.cur_tank_base_data[11])) {
                                                                                                normal_bar_state();
                                                                                                player_data_download.StartCoroutine_Auto(player_data_download.buy_ammo(1));
                                                                                            }
                                                                                            else {
                                                                                                AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                                                                normal_bar_state();
                                                                                                iap_gem_bar.SetActive(true);
                                                                                            }
                                                                                        }
                                                                                        else {
                                                                                            // Index 2 is paid in coins and compared with column
                                                                                            // 12.
                                                                                            if (hit.collider.gameObject == button_bomb_coin) {
                                                                                                if (player_data.player_coin >= int.Parse(this.main_ui_zalei.cur_tank_base_data[12])) {
                                                                                                    normal_bar_state();
                                                                                                    player_data_download.StartCoroutine_Auto(player_data_download.buy_ammo(2));
                                                                                                }
                                                                                                else {
                                                                                                    AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                                                                    normal_bar_state();
                                                                                                    iap_coin_bar.SetActive(true);
                                                                                                }
                                                                                            }
                                                                                            else {
                                                                                                // Index 3 is paid in gems and compared with column
                                                                                                // 13.
                                                                                                if (hit.collider.gameObject == button_bomb_gem) {
                                                                                                    if (player_data.player_gem >= int.Parse(this.main_ui_zalei.cur_tank_base_data[13])) {
                                                                                                        normal_bar_state();
                                                                                                        player_data_download.StartCoroutine_Auto(player_data_download.buy_ammo(3));
                                                                                                    }
                                                                                                    else {
                                                                                                        AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                                                                        normal_bar_state();
                                                                                                        iap_gem_bar.SetActive(true);
                                                                                                    }
                                                                                                }
                                                                                                else {
                                                                                                    // Index 4 is paid in gems and compared with column
                                                                                                    // 14. Columns 10 to 14 line up with buy_ammo indices
                                                                                                    // 0 to 4 in order.
                                                                                                    if (hit.collider.gameObject == button_nuke_gem) {
                                                                                                        if (player_data.player_gem >= int.Parse(this.main_ui_zalei.cur_tank_base_data[14])) {
                                                                                                            normal_bar_state();
                                                                                                            player_data_download.StartCoroutine_Auto(player_data_download.buy_ammo(4));
                                                                                                        }
                                                                                                        else {
                                                                                                            AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                                                                            normal_bar_state();
                                                                                                            iap_gem_bar.SetActive(true);
                                                                                                        }
                                                                                                    }
                                                                                                    else {
                                                                                                        // Upgrade buttons compare coins with the number on
                                                                                                        // their own text mesh and pass 0 for armor, 1 for
                                                                                                        // speed, 2 for reload and 3 for damage to
                                                                                                        // upgrade_tank. On success no panel changes, so the
                                                                                                        // upgrade panel stays open, unlike the ammo
                                                                                                        // branches.
                                                                                                        if (hit.collider.gameObject == button_armor) {
                                                                                                            if (player_data.player_coin >= int.Parse(this.main_ui_zalei.upgrade_armor_textmesh.text)) {
                                                                                                                player_data_download.StartCoroutine_Auto(player_data_download.upgrade_tank(0));
                                                                                                            }
                                                                                                            else {
                                                                                                                // A shortfall closes the upgrade panel and opens
                                                                                                                // coin top-up. The same happens for every stat
                                                                                                                // button.
                                                                                                                AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                                                                                normal_bar_state();
                                                                                                                iap_coin_bar.SetActive(true);
                                                                                                            }
                                                                                                        }
                                                                                                        else {
                                                                                                            // Speed passes index 1 and is priced by
                                                                                                            // upgrade_speed_textmesh.
                                                                                                            if (hit.collider.gameObject == button_speed) {
                                                                                                                if (player_data.player_coin >= int.Parse(this.main_ui_zalei.upgrade_speed_textmesh.text)) {
                                                                                                                    player_data_download.StartCoroutine_Auto(player_data_download.upgrade_tank(1));
                                                                                                                }
                                                                                                                else {
                                                                                                                    AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                                                                                    normal_bar_state();
                                                                                                                    iap_coin_bar.SetActive(true);
                                                                                                                }
                                                                                                            }
                                                                                                            else {
                                                                                                                // Reload passes index 2 and is priced by
                                                                                                                // upgrade_reload_textmesh.
                                                                                                                if (hit.collider.gameObject == button_reload) {
                                                                                                                    if (player_data.player_coin >= int.Parse(this.main_ui_zalei.upgrade_reload_textmesh.text)) {
                                                                                                                        player_data_download.StartCoroutine_Auto(player_data_download.upgrade_tank(2));
                                                                                                                    }
                                                                                                                    else {
                                                                                                                        AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                                                                                        normal_bar_state();
                                                                                                                        iap_coin_bar.SetActive(true);
                                                                                                                    }
                                                                                                                }
                                                                                                                else {
                                                                                                                    // Damage passes index 3 and is priced by
                                                                                                                    // upgrade_damage_textmesh.
                                                                                                                    if (hit.collider.gameObject == button_damage) {
                                                                                                                        if (player_data.player_coin >= int.Parse(this.main_ui_zalei.upgrade_damage_textmesh.text)) {
                                                                                                                            player_data_download.StartCoroutine_Auto(player_data_download.upgrade_tank(3));
                                                                                                                        }
                                                                                                                        else {
                                                                                                                            AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                                                                                            normal_bar_state();
                                                                                                                            iap_coin_bar.SetActive(true);
                                                                                                                        }
                                                                                                                    }
                                                                                                                    else {
                                                                                                                        // Finishing an upgrade is paid in gems at the amount
                                                                                                                        // shown on upgrade_finish_price_textmesh. The
                                                                                                                        // upgrade panel stays open on success.
                                                                                                                        if (hit.collider.gameObject == button_finish_upgrade) {
                                                                                                                            if (player_data.player_gem >= int.Parse(this.main_ui_zalei.upgrade_finish_price_textmesh.text)) {
                                                                                                                                player_data_download.StartCoroutine_Auto(player_data_download.finish_upgrade());
                                                                                                                            }
                                                                                                                            else {
                                                                                                                                AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                                                                                                normal_bar_state();
                                                                                                                                iap_gem_bar.SetActive(true);
                                                                                                                            }
                                                                                                                        }
                                                                                                                        else {
                                                                                                                            // Column 5 of the tank data picks the currency. Only
                                                                                                                            // the exact string 0 means coins; any other value,
                                                                                                                            // including 00 or an empty string, means gems. Both
                                                                                                                            // cases compare against the same buy_price_textmesh
                                                                                                                            // number.
                                                                                                                            if (hit.collider.gameObject == button_buy) {
                                                                                                                                if (this.main_ui_zalei.cur_tank_base_data[5] == "0") {
                                                                                                                                    if (player_data.player_coin >= int.Parse(this.main_ui_zalei.buy_price_textmesh.text)) {
                                                                                                                                        player_data_download.StartCoroutine_Auto(player_data_download.buy_tank());
                                                                                                                                        // Hiding the button right after starting buy_tank
                                                                                                                                        // deactivates its collider, so later releases can't
                                                                                                                                        // start a second purchase while the coroutine runs.
                                                                                                                                        // It becomes visible again only when refresh_data
                                                                                                                                        // shows it.
                                                                                                                                        button_buy.SetActive(false);
                                                                                                                                    }
                                                                                                                                    else {
                                                                                                                                        AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                                                                                                        normal_bar_state();
                                                                                                                                        iap_coin_bar.SetActive(true);
                                                                                                                                    }
                                                                                                                                }
                                                                                                                                else {
                                                                                                                                    // Gem-priced purchase. On success it hides the
                                                                                                                                    // button the same way as the coin path.
                                                                                                                                    if (player_data.player_gem >= int.Parse(this.main_ui_zalei.buy_price_textmesh.text)) {
                                                                                                                                        player_data_download.StartCoroutine_Auto(player_data_download.buy_tank());
                                                                                                                                        button_buy.SetActive(false);
                                                                                                                                    }
                                                                                                                                    else {
                                                                                                                                        AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                                                                                                        normal_bar_state();
                                                                                                                                        iap_gem_bar.SetActive(true);
                                                                                                                                    }
                                                                                                                                }
                                                                                                                            }
                                                                                                                            else {
                                                                                                                                // Repair is paid in coins at the amount shown on
                                                                                                                                // repair_price_textmesh. The button hides itself
                                                                                                                                // after repair_tank starts, so it can't be triggered
                                                                                                                                // twice.
                                                                                                                                if (hit.collider.gameObject == button_repair) {
                                                                                                                                    if (player_data.player_coin >= int.Parse(this.main_ui_zalei.repair_price_textmesh.text)) {
                                                                                                                                        player_data_download.StartCoroutine_Auto(player_data_download.repair_tank());
                                                                                                                                        button_repair.SetActive(false);
                                                                                                                                    }
                                                                                                                                    else {
                                                                                                                                        AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                                                                                                        normal_bar_state();
                                                                                                                                        iap_coin_bar.SetActive(true);
                                                                                                                                    }
                                                                                                                                }
                                                                                                                                else {
                                                                                                                                    if (hit.collider.gameObject == button_finish_repair) {
                                                                                                                                        // Finishing a repair is paid in gems at the amount
                                                                                                                                        // shown on repair_finish_textmesh. This button is
                                                                                                                                        // hidden just before finish_repair starts, in the
                                                                                                                                        // same frame.
                                                                                                                                        if (player_data.player_gem >= int.Parse(this.main_ui_zalei.repair_finish_textmesh.text)) {
                                                                                                                                            button_finish_repair.SetActive(false);
                                                                                                                                            player_data_download.StartCoroutine_Auto(player_data_download.finish_repair());
                                                                                                                                        }
                                                                                                                                        else {
                                                                                                                                            AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                                                                                                            normal_bar_state();
                                                                                                                                            iap_gem_bar.SetActive(true);
                                                                                                                                        }
                                                                                                                                    }
                                                                                                                                    else {
                                                                                                                                        // The tank index wraps over 0..15: next from 15 goes
                                                                                                                                        // to 0, and previous from 0 goes to 15. The per-tank
                                                                                                                                        // arrays read in refresh_data therefore need at
                                                                                                                                        // least 16 entries.
                                                                                                                                        if (hit.collider.gameObject == button_next) {
                                                                                                                                            if (player_data.player_cur_tank < 15) {
                                                                                                                                                player_data.player_cur_tank++;
                                                                                                                                            }
                                                                                                                                            else {
                                                                                                                                                player_data.player_cur_tank = 0;
                                                                                                                                            }
                                                                                                                                            // refresh_data runs before show_tank.change_tank, so
                                                                                                                                            // the buttons and main_ui_zalei's data match the new
                                                                                                                                            // index when the model switches.
                                                                                                                                            refresh_data();
                                                                                                                                            show_tank.change_tank();
                                                                                                                                        }
                                                                                                                                        else {
                                                                                                                                            // Mirrors next, wrapping from 0 back to 15, and
                                                                                                                                            // refreshes in the same order.
                                                                                                                                            if (hit.collider.gameObject == button_previous) {
                                                                                                                                                if (player_data.player_cur_tank > 0) {
                                                                                                                                                    player_data.player_cur_tank--;
                                                                                                                                                }
                                                                                                                                                else {
                                                                                                                                                    player_data.player_cur_tank = 15;
                                                                                                                                                }
                                                                                                                                                refresh_data();
                                                                                                                                                show_tank.change_tank();
                                                                                                                                            }
                                                                                                                                            else {
                                                                                                                                                // Back from the game-type panel restores the normal
                                                                                                                                                // layout.
                                                                                                                                                if (hit.collider.gameObject == button_gametype_back) {
                                                                                                                                                    normal_bar_state();
                                                                                                                                                }
                                                                                                                                                else {
                                                                                                                                                    // Each mode requires player_oil of at least
                                                                                                                                                    // wot_fight_oil. For example, with wot_fight_oil at
                                                                                                                                                    // 5, oil 5 passes and 4 fails. On success, game_type
                                                                                                                                                    // is set before refresh_server starts, and then the
                                                                                                                                                    // server panel opens.
                                                                                                                                                    if (hit.collider.gameObject == button_deathmatch) {
                                                                                                                                                        if (player_data.player_oil >= player_data.wot_fight_oil) {
                                                                                                                                                            close_all_bar();
                                                                                                                                                            player_data.game_type = "wot_deathmatch";
                                                                                                                                                            server_manager.StartCoroutine_Auto(server_manager.refresh_server());
                                                                                                                                                            server_bar.SetActive(true);
                                                                                                                                                        }
                                                                                                                                                        else {
                                                                                                                                                            // Short of oil: the refill panel opens over the main
                                                                                                                                                            // buttons. If no rating answer is stored (GetInt
                                                                                                                                                            // gives 0) and player_data.game_url is not null or
                                                                                                                                                            // empty, the rating prompt opens as well.
                                                                                                                                                            AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                                                                                                                            close_all_bar();
                                                                                                                                                            main_button_bar.SetActive(true);
                                                                                                                                                            refill_bar.SetActive(true);
                                                                                                                                                            if (PlayerPrefs.GetInt("rating") == 0) {
                                                                                                                                                                if (!string.IsNullOrEmpty(player_data.game_url)) {
                                                                                                                                                                    rating_bar.SetActive(true);
                                                                                                                                                                }
                                                                                                                                                            }
                                                                                                                                                        }
                                                                                                                                                    }
                                                                                                                                                    else {
                                                                                                                                                        // Follows the same oil check and flow as deathmatch,
                                                                                                                                                        // storing wot_teamfight as the game type.
                                                                                                                                                        if (hit.collider.gameObject == button_teamfight) {
                                                                                                                                                            if (player_data.player_oil >= player_data.wot_fight_oil) {
                                                                                                                                                                close_all_bar();
                                                                                                                                                                player_data.game_type = "wot_teamfight";
                                                                                                                                                                server_manager.StartCoroutine_Auto(server_manager.refresh_server());
                                                                                                                                                                server_bar.SetActive(true);
                                                                                                                                                            }
                                                                                                                                                            else {
                                                                                                                                                                AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                                                                                                                                close_all_bar();
                                                                                                                                                                main_button_bar.SetActive(true);
                                                                                                                                                                refill_bar.SetActive(true);
                                                                                                                                                                if (PlayerPrefs.GetInt("rating") == 0) {
                                                                                                                                                                    if (!string.IsNullOrEmpty(player_data.game_url)) {
                                                                                                                                                                        rating_bar.SetActive(true);
                                                                                                                                                                    }
                                                                                                                                                                }
                                                                                                                                                            }
                                                                                                                                                        }
                                                                                                                                                        else {
                                                                                                                                                            // Follows the same oil check and flow. The game type
                                                                                                                                                            // stored here is also wot_teamfight.
                                                                                                                                                            if (hit.collider.gameObject == button_legionswar) {
                                                                                                                                                                if (player_data.player_oil >= player_data.wot_fight_oil) {
                                                                                                                                                                    close_all_bar();
                                                                                                                                                                    player_data.game_type = "wot_teamfight";
                                                                                                                                                                    server_manager.StartCoroutine_Auto(server_manager.refresh_server());
                                                                                                                                                                    server_bar.SetActive(true);
                                                                                                                                                                }
                                                                                                                                                                else {
                                                                                                                                                                    // Failure handling matches the two other modes,
                                                                                                                                                                    // including the one-time rating prompt condition.
                                                                                                                                                                    AudioSource.PlayClipAtPoint(error_sound, new UnityEngine.Vector3(0, 0, 0));
                                                                                                                                                                    close_all_bar();
                                                                                                                                                                    main_button_bar.SetActive(true);
                                                                                                                                                                    refill_bar.SetActive(true);
                                                                                                                                                                    if (PlayerPrefs.GetInt("rating") == 0) {
                                                                                                                                                                        if (!string.IsNullOrEmpty(player_data.game_url)) {
                                                                                                                                                                            rating_bar.SetActive(true);
                                                                                                                                                                        }
                                                                                                                                                                    }
                                                                                                                                                                }
                                                                                                                                                            }
                                                                                                                                                            else {
                                                                                                                                                                // The back button on the server panel returns to the
                                                                                                                                                                // game-type panel, not to the normal layout.
                                                                                                                                                                if (hit.collider.gameObject == button_server_back) {
                                                                                                                                                                    close_all_bar();
                                                                                                                                                                    gametype_bar.SetActive(true);
                                                                                                                                                                }
                                                                                                                                                                else {
                                                                                                                                                                    // Accepting stores rating 1 so the prompt isn't
                                                                                                                                                                    // offered again, starts rating_oil on
                                                                                                                                                                    // player_data_download, then opens game_url in the
                                                                                                                                                                    // platform's browser or store handler.
                                                                                                                                                                    if (hit.collider.gameObject == rat_ok) {
                                                                                                                                                                        rating_bar.SetActive(false);
                                                                                                                                                                        PlayerPrefs.SetInt("rating", 1);
                                                                                                                                                                        player_data_download.StartCoroutine_Auto(player_data_download.rating_oil());
                                                                                                                                                                        Application.OpenURL(player_data.game_url);
                                                                                                                                                                    }
                                                                                                                                                                    else {
                                                                                                                                                                        // Declining also stores 1, which stops the prompt
                                                                                                                                                                        // for good without the rating_oil call.
                                                                                                                                                                        if (hit.collider.gameObject == rat_back) {
                                                                                                                                                                            rating_bar.SetActive(false);
                                                                                                                                                                            PlayerPrefs.SetInt("rating", 1);
                                                                                                                                                                        }
                                                                                                                                                                    }
                                                                                                                                                                }
                                                                                                                                                            }
                                                                                                                                                        }
                                                                                                                                                    }
                                                                                                                                                }
                                                                                                                                            }
                                                                                                                                        }
                                                                                                                                    }
                                                                                                                                }
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides every panel from main_button_bar through setup_bar. rating_bar, exp_limit_bar,
    /// player_bar and tank_state_bar are left as they are. Every caller turns back on what it needs
    /// right afterwards, so adding a panel here hides it on every panel change.
    /// </summary>
    public virtual void close_all_bar()
    {
        main_button_bar.SetActive(false);
        iap_coin_bar.SetActive(false);
        iap_gem_bar.SetActive(false);
        refill_bar.SetActive(false);
        gametype_bar.SetActive(false);
        server_bar.SetActive(false);
        ammo_bar.SetActive(false);
        upgrade_bar.SetActive(false);
        tank_button_collect.SetActive(false);
        tank_info_bar.SetActive(false);
        setup_bar.SetActive(false);
    }

    /// <summary>
    /// Builds the default layout: everything closed, then tank info, tank buttons and main buttons
    /// shown. Toggle branches call this first and then switch off parts of it, so changes here
    /// affect those overrides.
    /// </summary>
    public virtual void normal_bar_state()
    {
        close_all_bar();
        tank_info_bar.SetActive(true);
        tank_button_collect.SetActive(true);
        main_button_bar.SetActive(true);
    }

    /// <summary>
    /// Sets which buttons are visible for player_data.player_cur_tank. It calls
    /// main_ui_zalei.refresh_ui_data first, so the cur_tank_base_data columns read below and in
    /// Update refer to the current tank. Owned tanks go through repair, upgrade and stat-level
    /// checks; unowned tanks only through the experience gate for buying.
    /// </summary>
    public virtual void refresh_data()
    {
        main_ui_zalei.refresh_ui_data();
        // Ownership is an exact string match of the index against player_all_tank_string. For
        // example, index 3 counts as owned only if the array contains exactly 3; an entry of 03
        // would not match.
        if (Array.IndexOf(player_data.player_all_tank_string, player_data.player_cur_tank.ToString()) >= 0) {
            exp_limit_bar.SetActive(false);
            button_buy.SetActive(false);
            button_upgrade.SetActive(true);
            button_ammo.SetActive(true);
            // Handles three repair states. Not damaged shows battle only. Damaged but not in
            // repair shows repair plus battle. In repair shows only finish repair, with battle
            // hidden. Any nonzero value counts as set.
            if (player_data.player_tank_damaged[player_data.player_cur_tank] == 0) {
                button_repair.SetActive(false);
                button_finish_repair.SetActive(false);
                button_battle.SetActive(true);
            }
            else {
                if (player_data.player_tank_in_repair[player_data.player_cur_tank] == 0) {
                    button_repair.SetActive(true);
                    button_finish_repair.SetActive(false);
                    button_battle.SetActive(true);
                }
                else {
                    button_repair.SetActive(false);
                    button_finish_repair.SetActive(true);
                    button_battle.SetActive(false);
                }
            }
            // A nonzero player_upgrade_item shows the finish-upgrade button and hides the whole
            // group of stat upgrade buttons at once.
            if (player_data.player_upgrade_item[player_data.player_cur_tank] == 0) {
                button_finish_upgrade.SetActive(false);
                upgrade_button_collect.SetActive(true);
            }
            else {
                button_finish_upgrade.SetActive(true);
                upgrade_button_collect.SetActive(false);
            }
            // A stat's button hides once its level is above 7. For example, level 7 still shows
            // the button and level 8 hides it. Each stat is checked on its own.
            if (player_data.player_armor_upgrade[player_data.player_cur_tank] > 7) {
                button_armor.SetActive(false);
            }
            else {
                button_armor.SetActive(true);
            }
            if (player_data.player_speed_upgrade[player_data.player_cur_tank] > 7) {
                button_speed.SetActive(false);
            }
            else {
                button_speed.SetActive(true);
            }
            if (player_data.player_reload_upgrade[player_data.player_cur_tank] > 7) {
                button_reload.SetActive(false);
            }
            else {
                button_reload.SetActive(true);
            }
            if (player_data.player_damage_upgrade[player_data.player_cur_tank] > 7) {
                button_damage.SetActive(false);
            }
            else {
                button_damage.SetActive(true);
            }
        }
        else {
            // Unowned tank: column 19 is compared with player_exp. For example, with 500 in column
            // 19, player_exp 500 shows the buy button and 499 shows exp_limit_bar instead.
            if (player_data.player_exp >= int.Parse(this.main_ui_zalei.cur_tank_base_data[19])) {
                exp_limit_bar.SetActive(false);
                button_buy.SetActive(true);
            }
            else {
                exp_limit_bar.SetActive(true);
                button_buy.SetActive(false);
            }
            // Every owned-tank control is hidden here, so battle, repair and upgrade stay
            // unreachable until the tank index appears in player_all_tank_string.
            button_upgrade.SetActive(false);
            button_ammo.SetActive(false);
            button_battle.SetActive(false);
            button_repair.SetActive(false);
            button_finish_repair.SetActive(false);
            button_finish_upgrade.SetActive(false);
            upgrade_button_collect.SetActive(false);
        }
    }

    public virtual void Main()
    {
    }
}
