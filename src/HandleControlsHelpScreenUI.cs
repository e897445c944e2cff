/*
 * Shows the controls help through cInput's menu with the cursor visible, then waits for that menu
 * to close. When it closes, Update starts a one-second exit that plays this object's sound and
 * loads the title screen.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HandleControlsHelpScreenUI : MonoBehaviour
{
    private bool levelIsLoading;

    private bool  musicIsOn;
    private int   musicVolume;
    private bool  sfxIsOn;
    private int   sfxVolume;

    public void Awake()
    {
    }

    public void Start ()
    {
        LoadAudioSettings();

        Screen.showCursor = true;
        cInput.ShowMenu(true);
    }

    public void Update()
    {
        if ( levelIsLoading == true )
            {
            return;
            }

        if ( cInput.ShowMenu() == false )
            {
            // Set before the coroutine starts, so later frames return early and never start a
            // second load.
            levelIsLoading = true;

            StartCoroutine( ProceedWithLevelLoad() );
            }

    }

    public virtual IEnumerator ProceedWithLevelLoad()
    {
        Screen.showCursor = false;

        if ( sfxIsOn == true )
            {
            // Stored volume steps scale by 0.2, so the default of 5 gives full volume, 1.0.
            gameObject.audio.volume = (float)sfxVolume * 0.2f;
            gameObject.audio.Play();
            }

        yield return new WaitForSeconds(1);

        cInput.ShowMenu(false);
        Application.LoadLevel("GameTitleScreen");
    }

    public virtual void LoadAudioSettings()
    {
        int nosMusicOn = PlayerPrefs.GetInt("music_on");
        // A stored 0 means on, so a missing key, which reads as 0, leaves the sound on.
        if ( nosMusicOn == 0 )
            {
            musicIsOn = true;
            }
         else
            {
            musicIsOn = false;
            }

        musicVolume = PlayerPrefs.GetInt("music_volume");
        // Zero is treated as unset and replaced by a default: 1 for music, 5 for effects.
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
}
