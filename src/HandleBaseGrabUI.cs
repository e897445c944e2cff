/*
 * Runs the timed countdown for a base-grab bonus, along with its on-screen and spoken cues.
 * StartCountdown arms the timer. Update then lowers it each unpaused frame and raises
 * showCountdown once it falls below countdownVisibleTime, and OnGUI draws the two-digit number
 * from textures. If time runs out, Update shows the bonus-lost texture, and EndLevel leads to it
 * being hidden 3.5 seconds later. StopCountdown instead ends a run early and shows the
 * bonus-collected texture when time remained. Base entry and exit are separate calls that toggle
 * their own textures and voice clips.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HandleBaseGrabUI : MonoBehaviour
{
    /// <summary>
    /// StartCountdown copies resetCountdowntime into countdownTime, which then counts down in
    /// seconds.
    /// </summary>
    public float resetCountdowntime   = 20;
    public float countdownTime        = 20;
    /// <summary>
    /// Thresholds below which the number appears and the voice cue plays; 15.99 means the first
    /// value shown is 15.
    /// </summary>
    public float countdownVisibleTime = 15.99f;
    public float countdownSpeechTime  = 10.99f;

    private bool allowCountdown;

    private GUIText countdownText;

    private bool showCountdown = false;

    private GameObject gameDescriptor;
    private HandleGameDescriptor handleGameDescriptorComponent;

    private bool isLevelEnding;
    private bool hasLevelEnded;

    public AudioClip countdownMsg;
    private bool playedCountdownFx = false;

    public AudioClip enteringBaseMsg;
    public AudioClip exitingBaseMsg;

    /// <summary>
    /// Indexed by digit value, so it needs one texture for each digit 0 through 9, in order.
    /// </summary>
    public Texture[] listOfCountdownFontNumbers;

    private Camera gameCamera;

    //--------------------

    void Start ()
    {
        gameDescriptor = GameObject.Find("GameDescriptor");
        handleGameDescriptorComponent = gameDescriptor.GetComponent(typeof(HandleGameDescriptor)) as HandleGameDescriptor;

        countdownText = GameObject.Find("pfBaseGrabUI").GetComponent(typeof(GUIText)) as GUIText;
        countdownText.enabled = false;

        gameCamera = GameObject.Find("pfGameCamera").GetComponent(typeof(Camera)) as Camera;

        // This second lookup replaces the reference taken from pfBaseGrabUI. The drawing position
        // and the enabled check in Update therefore come from OrigCounterText, while
        // pfBaseGrabUI's text stays hidden.
        countdownText = GameObject.Find("OrigCounterText").GetComponent(typeof(GUIText)) as GUIText;
    }

    //--------------------

    void Update ()
    {
        // Nothing advances until StartCountdown sets allowCountdown, and pausing freezes both the
        // timer and all cues.
        if ( handleGameDescriptorComponent.isGamePaused == true || allowCountdown == false )
            {
            return;
            }

        if ( isLevelEnding == false )
            {
            countdownTime -= Time.deltaTime;

            // Once set, showCountdown stays true until time runs out or StopCountdown clears it.
            if ( countdownTime < countdownVisibleTime && countdownText.enabled == false )
                {
                showCountdown = true;
                }

            // The voice cue fires at most once per countdown. playedCountdownFx is set even when
            // sound effects are off, so turning them on later does not replay it.
            if ( playedCountdownFx == false && showCountdown == true && countdownTime <= countdownSpeechTime )
                {
                if ( handleGameDescriptorComponent.GetGlobalSfxSetting() == true )
                    {
                    gameObject.audio.volume = handleGameDescriptorComponent.GetGlobalSfxVolume();
                    gameObject.audio.PlayOneShot(countdownMsg);
                    }
                playedCountdownFx = true;
                }

            // Setting isLevelEnding stops further decrements, so this block runs once; the
            // coroutine later sets hasLevelEnded.
            if ( countdownTime < 0 )
                {
                showCountdown = false;

                isLevelEnding = true;

                GUITexture guiBonusLostComponent = GameObject.Find("bonus_lost_tex").GetComponent(typeof(GUITexture)) as GUITexture;
                guiBonusLostComponent.enabled = true;

                StartCoroutine( EndLevel() );
                }
            }
         else
            {
            // After EndLevel finishes, the next frame turns the countdown off, and the early
            // return in Update keeps this hide from repeating.
            if ( hasLevelEnded == true )
                {
                allowCountdown = false;

                GUITexture guiBonusLostComponent = GameObject.Find("bonus_lost_tex").GetComponent(typeof(GUITexture)) as GUITexture;
                guiBonusLostComponent.enabled = false;
                }
            }
    }

    //--------------------

    void OnGUI()
    {
        if ( showCountdown == true )
            {
            DrawCountdownNumber();
            }
    }

    //--------------------

    public virtual void DrawCountdownNumber()
    {
        Texture fontTex = null;
        int[] pixelCoords = new int[2];

        // Splits the whole seconds into two digits: 12.7 gives 1 and 2, and 0.4 gives 0 and 0.
        int firstDigit  = (int)( countdownTime / 10 );
        int secondDigit = (int)( countdownTime % 10 );

        // The text's transform position is in viewport units from 0 to 1, scaled here by the
        // camera's pixel size; GUI y runs downward, hence 1 minus y. With x 0.5, width 800 and
        // offset 10, the left edge is 410; with y 0.9, height 600 and offset 20, the top is 40.
        pixelCoords[0] = (int)( (countdownText.transform.position.x) * gameCamera.pixelWidth + countdownText.pixelOffset.x );
        pixelCoords[1] = (int)( (1f - countdownText.transform.position.y) * gameCamera.pixelHeight - countdownText.pixelOffset.y );

        fontTex = listOfCountdownFontNumbers[firstDigit];
        Graphics.DrawTexture(new Rect(pixelCoords[0], pixelCoords[1], fontTex.width, fontTex.height), fontTex);

        // Places the second digit directly right of the first, using the first texture's width.
        pixelCoords[0] = pixelCoords[0] + fontTex.width;

        fontTex = listOfCountdownFontNumbers[secondDigit];
        Graphics.DrawTexture(new Rect(pixelCoords[0], pixelCoords[1], fontTex.width, fontTex.height), fontTex);
    }

    //--------------------

    public virtual IEnumerator EndLevel()
    {
        // The bonus-lost texture stays up for this wait before Update hides it.
        yield return new WaitForSeconds(3.5f);

        hasLevelEnded = true;
    }
    //--------------------

    public virtual void StartCountdown()
    {
        // Clears the players' bonus score on the descriptor and every flag left from the previous
        // run, so the countdown can be restarted any number of times.
        handleGameDescriptorComponent.ResetPlayersBonusScore();

        countdownTime = resetCountdowntime;

        allowCountdown = true;
        isLevelEnding  = false;
        hasLevelEnded  = false;

        playedCountdownFx = false;
    }

    //--------------------

    public virtual void StopCountdown()
    {
        allowCountdown = false;
        showCountdown  = false;

        // Only time left over counts as a collected bonus; at zero or below nothing is shown here.
        if ( countdownTime > 0 )
            {
            GUITexture guiBonusCollectedComponent = GameObject.Find("bonus_collected_tex").GetComponent(typeof(GUITexture)) as GUITexture;
            guiBonusCollectedComponent.enabled = true;
            }
    }

    //--------------------

    public virtual void ResetCountdownDisplay()
    {
        GUITexture guiBonusCollectedComponent = null;
        GUITexture guiBonusLostComponent = null;

        guiBonusCollectedComponent = GameObject.Find("bonus_collected_tex").GetComponent(typeof(GUITexture)) as GUITexture;
        guiBonusCollectedComponent.enabled = false;
        guiBonusLostComponent = GameObject.Find("bonus_lost_tex").GetComponent(typeof(GUITexture)) as GUITexture;
        guiBonusLostComponent.enabled = false;
    }

    //--------------------

    public virtual bool HasCountdownRunDown()
    {
        // Exactly zero counts as run down, matching the check in StopCountdown.
        return countdownTime <= 0;
    }

    //--------------------

    public virtual void ShowBaseEntry( bool flag )
    {
        GUITexture enteringBaseTex = null;

        enteringBaseTex = GameObject.Find("entering_base_tex").GetComponent(typeof(GUITexture)) as GUITexture;
        // The texture follows flag both ways, but the clip plays only when showing it.
        enteringBaseTex.enabled = flag;

        if ( flag == true )
            {
            // enteringBaseMsg
            if ( handleGameDescriptorComponent.GetGlobalSfxSetting() == true )
                {
                gameObject.audio.volume = handleGameDescriptorComponent.GetGlobalSfxVolume();
                gameObject.audio.PlayOneShot(enteringBaseMsg);
                }
            }
    }

    //--------------------

    public virtual void ShowBaseExit( bool flag )
    {
        GUITexture exitingBaseTex = null;

        exitingBaseTex = GameObject.Find("exiting_base_tex").GetComponent(typeof(GUITexture)) as GUITexture;
        // The texture follows flag both ways; the Stop below runs even when sound effects are off.
        exitingBaseTex.enabled = flag;

        if ( flag == true )
            {
            // Stop the entering base message first if we're in the middle of playing it.
            gameObject.audio.Stop();
            // exitingBaseMsg
            if ( handleGameDescriptorComponent.GetGlobalSfxSetting() == true )
                {
                gameObject.audio.volume = handleGameDescriptorComponent.GetGlobalSfxVolume();
                gameObject.audio.PlayOneShot(exitingBaseMsg);
                }
            }
    }
}
