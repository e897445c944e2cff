/*
 * Drives the title menu: a six-entry list moved through with player one's move axis and confirmed
 * with a button release. Start loads the stored audio settings, then either sets the music volume
 * or stops the music on this object's audio source, and highlights the current entry. Each move
 * records the old index in prevMenuIndex and calls UpdateMenuDisplay, which switches the old
 * entry's texture off and the new one's on. Confirming an entry sets levelIsLoading, which freezes
 * input, then plays a sound, waits one second and loads the chosen scene; index 5 quits instead.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HandleTitleScreenUI : MonoBehaviour
{
    /// <summary>
    /// The axis must pass beyond plus or minus 0.5 to count as a move.
    /// </summary>
    private float controllerDeadZone = 0.5f;
           /// <summary>
           /// Starts at -1, so the first UpdateMenuDisplay switches no entry off and only
           /// highlights currMenuIndex.
           /// </summary>
           public int prevMenuIndex  = -1;
           public int currMenuIndex;
    /// <summary>
    /// Indexes run 0 to 5 in the order Update and UpdateMenuDisplay test them; adding an entry
    /// means changing this count and those branches.
    /// </summary>
    private int   nosMenuEntries     = 6;

    private float menuNavLast;
    /// <summary>
    /// Holding the stick repeats a move at most once per half second.
    /// </summary>
    private float menuNavInterval    = 0.5f;

    public Texture  start_new_game_texture_on;
    public Texture  start_new_game_texture_off;
    public Texture  continue_game_texture_on;
    public Texture  continue_game_texture_off;
    public Texture  controls_info_texture_on;
    public Texture  controls_info_texture_off;
    public Texture  settings_texture_on;
    public Texture  settings_texture_off;
    public Texture  credits_info_texture_on;
    public Texture  credits_info_texture_off;
    public Texture  quit_game_texture_on;
    public Texture  quit_game_texture_off;
    
    private bool  musicIsOn;
    private int   musicVolume;
    private bool  sfxIsOn;
    private int   sfxVolume;

    private bool levelIsLoading;

    public AudioClip navSound;

    public void Awake()
    {
    }

    public void Start ()
    {
        LoadAudioSettings();
        
        if ( musicIsOn == true )
            {
            // Volume steps scale by 0.2, so the default step of 1 plays music at 0.2.
            gameObject.audio.volume = (float)musicVolume * 0.2f;
            }
         else
            {
            gameObject.audio.Stop();
            }
        
        menuNavLast = Time.time;

        UpdateMenuDisplay();
    }

    public void Update()
    {
        // Holds the current time, not a remaining amount; it is compared against the last accepted
        // move plus the interval.
        float remainingTime = Time.time;

        if ( levelIsLoading == true )
            {
            return;
            }

        float p1Move = cInput.GetAxis("P1_Move");

        // A positive axis moves up the list, toward lower indexes, and wraps: moving up from 0
        // gives -1, which becomes 5.
        if ( p1Move > controllerDeadZone )
            {
            if ( remainingTime > menuNavLast + menuNavInterval )
                {
                prevMenuIndex = currMenuIndex;
                currMenuIndex--;
                if ( currMenuIndex < 0 )
                    {
                    currMenuIndex = nosMenuEntries - 1;
                    }
                // Only an accepted move resets the timer, so the repeat delay counts from the last
                // move that took effect.
                menuNavLast = remainingTime;
                UpdateMenuDisplay();
                }
            }
        else if ( p1Move < -controllerDeadZone )
            {
            // A negative axis moves down the list and wraps from 5 back to 0.
            if ( remainingTime > menuNavLast + menuNavInterval )
                {
                prevMenuIndex = currMenuIndex;
                currMenuIndex++;
                if ( currMenuIndex >= nosMenuEntries )
                    {
                    currMenuIndex = 0;
                    }
                menuNavLast = remainingTime;
                UpdateMenuDisplay();
                }
            }

        // Releasing any of three buttons confirms, and the current index decides what happens.
        if ( cInput.GetButtonUp("P1_Start") == true || cInput.GetButtonUp("P1_Fire") == true || cInput.GetButtonUp("P1_TurretFire") == true )
            {
            if ( currMenuIndex == 0 )
                {
                // A new game writes fresh values before loading setup: level 1, zero scores and
                // upgrades, three lives each, and both players marked inactive.
                PlayerPrefs.SetInt("current_level",                 1);

                PlayerPrefs.SetInt("player1_active",                0);
                PlayerPrefs.SetInt("player1_score",                 0);
                PlayerPrefs.SetInt("player1_lives",                 3);
                PlayerPrefs.SetInt("player1_stars",                 0);
                PlayerPrefs.SetInt("player1_gun_rotation_level",    0);
                PlayerPrefs.SetInt("player1_tank_speed_level",      0);
                PlayerPrefs.SetInt("player1_shot_range_level",      0);
                PlayerPrefs.SetInt("player1_nos_force_fields",      0);
                PlayerPrefs.SetInt("player1_shot_power_level",      0);
                PlayerPrefs.SetInt("player1_nos_smart_bombs",       0);
                PlayerPrefs.SetInt("player1_nos_cannon_bombs",      0);

                PlayerPrefs.SetInt("player2_active",                0);
                PlayerPrefs.SetInt("player2_score",                 0);
                PlayerPrefs.SetInt("player2_lives",                 3);
                PlayerPrefs.SetInt("player2_stars",                 0);
                PlayerPrefs.SetInt("player2_gun_rotation_level",    0);
                PlayerPrefs.SetInt("player2_tank_speed_level",      0);
                PlayerPrefs.SetInt("player2_shot_range_level",      0);
                PlayerPrefs.SetInt("player2_nos_force_fields",      0);
                PlayerPrefs.SetInt("player2_shot_power_level",      0);
                PlayerPrefs.SetInt("player2_nos_smart_bombs",       0);
                PlayerPrefs.SetInt("player2_nos_cannon_bombs",      0);

                levelIsLoading = true;

                StartCoroutine( ProceedWithLevelLoad("GameSetupControls") );
                }
            else if ( currMenuIndex == 1 )
                {
                // Continue loads the same setup scene but keeps whatever was last stored in
                // PlayerPrefs.
                levelIsLoading = true;

                StartCoroutine( ProceedWithLevelLoad("GameSetupControls") );
                }
            else if ( currMenuIndex == 2 )
                {
                levelIsLoading = true;

                StartCoroutine( ProceedWithLevelLoad("GameControlsHelpScreen") );
                }
            else if ( currMenuIndex == 3 )
                {
                levelIsLoading = true;

                StartCoroutine( ProceedWithLevelLoad("GameSettings") );
                }
            else if ( currMenuIndex == 4 )
                {
                levelIsLoading = true;

                StartCoroutine( ProceedWithLevelLoad("GameCredits") );
                }
            else if ( currMenuIndex == 5 )
                {
                Application.Quit();
                }
            }
    }

    public virtual IEnumerator ProceedWithLevelLoad( string levelName )
    {
        // Sets this source's volume to the effects level, which also applies to the music playing
        // on it; the one-second wait lets the sound be heard before the scene changes.
        if ( sfxIsOn == true )
            {
            gameObject.audio.volume = (float)sfxVolume * 0.2f;
            gameObject.audio.PlayOneShot(navSound);
            }

        yield return new WaitForSeconds(1);

        // The name must match a scene included in the build settings.
        Application.LoadLevel(levelName);
    }

    public virtual void LoadAudioSettings()
    {
        // A stored 0 means on, so a missing key leaves music and effects on.
        int nosMusicOn = PlayerPrefs.GetInt("music_on");
        if ( nosMusicOn == 0 )
            {
            musicIsOn = true;
            }
         else
            {
            musicIsOn = false;
            }

        musicVolume = PlayerPrefs.GetInt("music_volume");
        // Zero counts as unset: music defaults to step 1 and effects to step 5.
        if ( musicVolume == 0 )
            {
            musicVolume = 1;
            }

        int nosSfxOn = PlayerPrefs.GetInt("sfx_on");
        if ( nosSfxOn == 0 )
            {
            sfxIsOn = true;
            }
         else
            {
            sfxIsOn = false;
            }

        sfxVolume = PlayerPrefs.GetInt("sfx_volume");
        if ( sfxVolume == 0 )
            {
            sfxVolume = 5;
            }
    }

    public virtual void UpdateMenuDisplay()
    {
        // Only the entry at prevMenuIndex is switched off, so the display depends on that index
        // holding the last highlighted entry; -1 matches no branch.
        if ( prevMenuIndex == 0 )
            {
            ( GameObject.Find("start_new_game_texture").GetComponent(typeof(GUITexture)) as GUITexture ).texture = start_new_game_texture_off;
            }
        else if ( prevMenuIndex == 1 )
            {
            ( GameObject.Find("continue_last_game_texture").GetComponent(typeof(GUITexture)) as GUITexture ).texture = continue_game_texture_off;
            }
        else if ( prevMenuIndex == 2 )
            {
            ( GameObject.Find("controls_info_texture").GetComponent(typeof(GUITexture)) as GUITexture ).texture = controls_info_texture_off;
            }
        else if ( prevMenuIndex == 3 )
            {
            ( GameObject.Find("settings_texture").GetComponent(typeof(GUITexture)) as GUITexture ).texture = settings_texture_off;
            }
        else if ( prevMenuIndex == 4 )
            {
            ( GameObject.Find("credits_info_texture").GetComponent(typeof(GUITexture)) as GUITexture ).texture = credits_info_texture_off;
            }
        else if ( prevMenuIndex == 5 )
            {
            ( GameObject.Find("quit_game_texture").GetComponent(typeof(GUITexture)) as GUITexture ).texture = quit_game_texture_off;
            }


        // Each branch looks up its object by name on every call, so these names must match objects
        // in the title scene.
        if ( currMenuIndex == 0 )
            {
            ( GameObject.Find("start_new_game_texture").GetComponent(typeof(GUITexture)) as GUITexture ).texture = start_new_game_texture_on;
            }
        else if ( currMenuIndex == 1 )
            {
            ( GameObject.Find("continue_last_game_texture").GetComponent(typeof(GUITexture)) as GUITexture ).texture = continue_game_texture_on;
            }
        else if ( currMenuIndex == 2 )
            {
            ( GameObject.Find("controls_info_texture").GetComponent(typeof(GUITexture)) as GUITexture ).texture = controls_info_texture_on;
            }
        else if ( currMenuIndex == 3 )
            {
            ( GameObject.Find("settings_texture").GetComponent(typeof(GUITexture)) as GUITexture ).texture = settings_texture_on;
            }
        else if ( currMenuIndex == 4 )
            {
            ( GameObject.Find("credits_info_texture").GetComponent(typeof(GUITexture)) as GUITexture ).texture = credits_info_texture_on;
            }
        else if ( currMenuIndex == 5 )
            {
            ( GameObject.Find("quit_game_texture").GetComponent(typeof(GUITexture)) as GUITexture ).texture = quit_game_texture_on;
            }
    }
}
