/*
 * Shows an in-game graphics settings window and keeps its choices in PlayerPrefs as strings. Awake
 * builds "WxH" strings from the screen's supported resolutions and reads the quality level names.
 * On first run it saves defaults; on later runs it reloads each saved string and applies it. While
 * the window is shown, OnGUI draws a basic or an advanced page whose controls only change grid
 * indices. Update turns those indices into strings each frame, and Apply saves the strings and
 * then calls each change method, which maps its string back to an index and an engine setting.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class GraphicsSettingsScript : MonoBehaviour
{
    //The skin the window should use
    public GUISkin _skin;

    //The window title
    public string _windowTitle = "Window Title Here";

    //Whether the window should be draggable or not
    public bool _isDraggable = true;

    /// <summary>
    /// GUILayout area inside the window, in window-local coordinates; sized once in Awake.
    /// </summary>
    private Rect _areaRect;
    private Vector2 _scrollPosition;
    private Rect _windowRect;


    /// <summary>
    /// Static, so shared by every instance and overwritten by each Awake; the window is a centred
    /// half-screen, e.g. 1920x1080 gives x 480, y 270, width 960, height 540.
    /// </summary>
    private static float _gfxWindowXcoord;
    private static float _gfxWindowYcoord;
    private static float _gfxWindowWidth;
    private static float _gfxWindowHeight;

    public bool _showWindow = false;

    public string _displayModeLabel = "Display Mode";
    public string _fullScreenButtonText = "FullScreen";
    public string _fullScreenOnText = "Enabled";
    public string _fullScreenOffText = "Disabled";
    /// <summary>
    /// Holds either _fullScreenOnText or _fullScreenOffText and is both the button caption and the
    /// value saved under "_gfxFullScreen", so loadFullScreen can only recognise it while those two
    /// labels keep the values they had when it was saved.
    /// </summary>
    private string _fullScreenOnOffText;
    private bool _fullScreen = true;

    private bool _advanced = false;

    /// <summary>
    /// Walks the width and height lists in step while the resolution strings are built in Awake; it
    /// is never reset afterwards.
    /// </summary>
    int _resIndex = 0;

	//	///////////
	#region RESOLUTION VARIABLES
	//	///////////
        private static string _selectedRes;
        private static string _currentRes;
        private string[] _resSplit;
        /// <summary>
        /// Index into _resStrings, written by the selection grid and read by Update.
        /// </summary>
        private int _resGridInt;
    	public string _resolutionLabel = "Select Resolution";

        /// <summary>
        /// One "WxH" entry per supported resolution, in the same order as Screen.resolutions;
        /// changeResolution parses these back by splitting at 'x'.
        /// </summary>
        private string[] _resStrings;
        private Resolution[] _supportedResolutions;

        List<int> _supportedResWidths;
        List<int> _supportedResHeights;
        List<string> _supportedResolutionStrings;
    #endregion // RESOLUTION VARIABLES

	//	///////////
	#region QUALITY VARIABLES
	//	///////////
        private string[] _qualityNames;
        private int _qualityGridInt;
        private string _currentQuality;
        public string _qualityLabel = "Quality Settings";
	#endregion // QUALITY VARIABLES

	//	///////////
	#region ADVANCED - ANISO VARIABLES
	//	///////////
        private string[] _anisoStrings = {"Disabled", "Enabled"};
        /// <summary>
        /// 0 means "Disabled" and 1 means "Enabled", matching the order of _anisoStrings.
        /// </summary>
        private int _anisoOnOffGridInt;
        private string _currentAniso;
	#endregion // ADVANCED - ANISO VARIABLES

	//	///////////
	#region ADVANCED - TEXURE RESOLUTION VARIABLES
	//	///////////
        private string[] _texResStrings = {"Low", "Medium", "High"};
        /// <summary>
        /// 0, 1 and 2 select "Low", "Medium" and "High"; changeTexRes maps them to
        /// masterTextureLimit 2, 1 and 0.
        /// </summary>
        private int _texResGridInt;
        private string _currentTexRes;
	#endregion // ADVANCED - TEXURE RESOLUTION VARIABLES

	//	///////////
	#region ADVANCED - VERTICAL SYNCH VARIABLES
	//	///////////
        private string[] _vsyncStrings = {"0", "1", "2"};
        /// <summary>
        /// The strings are vertical blank counts passed to QualitySettings.vSyncCount; "0" turns
        /// vsync off.
        /// </summary>
        private int _vsyncGridInt;
        private string _currentVsync;
	#endregion // ADVANCED - VERTICAL SYNCH VARIABLES

	//	///////////
	#region ADVANCED - ANTI ALIASING VARIABLES
	//	///////////
        private string[] _antiAliasingStrings = {"0x", "2x", "4x", "8x"};
        /// <summary>
        /// Index 0 to 3 selects 0, 2, 4 or 8 anti-aliasing samples.
        /// </summary>
        private int _antiAliasingGridInt;
        private string _currentAntiAliasing;
	#endregion // ADVANCED - ANTI ALIASING VARIABLES

	//	///////////
	#region ADVANCED - SHADOW DISTANCE VARIABLES
	//	///////////
        public float _maxShadowDistance = 50.0f;
        /// <summary>
        /// Despite the name, this is the float slider value from 0 to _maxShadowDistance, copied
        /// into _currentShadowDistance by Update.
        /// </summary>
        private float _shadowDistanceGridInt;
        private float _currentShadowDistance;
	#endregion // ADVANCED - SHADOW DISTANCE VARIABLES

	//	///////////
	#region MISC VARIABLES
	//	///////////
        private string _tempStringW;
        private string _tempStringH;
        private string _tempString;
	#endregion // MISC VARIABLES


//////////////////////////////////////
//////////////////////////////////////
//////////////////////////////////////
//////////////////////////////////////
//////////////////////////////////////



    void Awake()
    {
        _supportedResWidths = new List<int>();
        _supportedResHeights = new List<int>();
        _supportedResolutionStrings = new List<string>();

        _gfxWindowXcoord = Screen.width * 0.25f;
        _gfxWindowYcoord = Screen.height * 0.25f;
        _gfxWindowWidth = Screen.width * 0.5f;
        _gfxWindowHeight = Screen.height * 0.5f;

        _windowRect = new Rect(_gfxWindowXcoord, _gfxWindowYcoord, _gfxWindowWidth, _gfxWindowHeight);
        // Offset inside the half-screen window, e.g. 1920x1080 gives (115.2, 43.2, 729.6, 453.6),
        // which fits within the 960x540 window.
        _areaRect = new Rect(Screen.width * 0.06f, Screen.height *0.04f, Screen.width * 0.38f, Screen.height * 0.42f);

        #region DISPLAY CHECK
            
            // Seeds the toggle from the current mode; on later runs loadFullScreen overrides it
            // from the saved caption.
            _fullScreen = Screen.fullScreen;

            if(Screen.fullScreen)
            {
                _fullScreenOnOffText = _fullScreenOnText;
            }

            else if(!Screen.fullScreen)
            {
                _fullScreenOnOffText = _fullScreenOffText;
            }
		#endregion DISPLAY CHECK

        #region RESOLUTION
                //grab available resolutions
                _supportedResolutions = Screen.resolutions;

                // add widths and heights to lists
                foreach (Resolution res in _supportedResolutions)
                {
                    // Widths and heights are parallel lists, so index i of both describes one
                    // resolution.
                    _supportedResWidths.Add(res.width);
                    _supportedResHeights.Add(res.height);
                }

                //make strings out of them for later
                if(_supportedResWidths.Count == _supportedResHeights.Count)//since they are separate lists
                {                                                           //before combining them, lets check
                                                                            //that they are same length
                    foreach (int item in _supportedResWidths)
                    {
                        // The loop variable is not read; _resIndex picks the pair instead, e.g.
                        // 1280 and 720 become "1280x720".
                        _tempStringW = _supportedResWidths[_resIndex].ToString();
                        _tempStringH = _supportedResHeights[_resIndex].ToString();
                        _tempString =  _tempStringW + "x" + _tempStringH;
                        _supportedResolutionStrings.Add(_tempString);
                        _resIndex = _resIndex + 1;
                    }

                    // SelectionGrid needs a string array, so the list is copied in order.
                    _resStrings = new string[_supportedResolutionStrings.Count];

                    int b = 0;

                    foreach (string s in _supportedResolutionStrings)
                    {
                        _resStrings[b] = s;
                        b = b + 1;
                    }
                }
        #endregion RESOLUTION

        #region QUALITY LEVELS
            // Names are in quality-level index order, which is the index
            // QualitySettings.SetQualityLevel takes in changeQualityLevel.
            _qualityNames = QualitySettings.names;
        #endregion QUALITY LEVELS

        #region PLAYERPREFS CHECK
        // The marker key is written straight away, so every later Awake takes the load branch.
        if (PlayerPrefs.HasKey("_gfxGameHasBeenRunBefore") == false)
        {
            PlayerPrefs.SetString("_gfxGameHasBeenRunBefore", "yes");

            // On this branch no change method runs, so the engine keeps its current settings until
            // Apply; only the window's indices are set below.
            SetInitialValues();   

            // The window opens on those defaults (Good, Enabled, Medium, 1, 2x, the longest shadow
            // distance, and the desktop size for AutoDetect), so an Apply saves what it shows.
            _resGridInt = Math.Max(0, _supportedResolutionStrings.IndexOf(Screen.currentResolution.width + "x" + Screen.currentResolution.height));
            // The same clamp picks the first quality level when none is named "Good".
            _qualityGridInt = Math.Max(0, Array.IndexOf(_qualityNames, "Good"));
            _anisoOnOffGridInt = 1;
            _texResGridInt = 1;
            _vsyncGridInt = 1;
            _antiAliasingGridInt = 1;
            _shadowDistanceGridInt = _maxShadowDistance;
        }
            else
            {
                // Fullscreen loads first because changeResolution passes _fullScreen to
                // Screen.SetResolution.
                loadFullScreen();
                loadResolution();
                loadQualityLevel();
                loadAnisoLevel();
                loadTexRes();
                loadVsync();
                loadAntiAliasing();
                loadShadowDistance();
            }
        #endregion PLAYERPREFS CHECK
    }



    void OnGUI()
    {
        if (_skin != null)
        {
            // Set on every call before the window is drawn, so its controls use the skin.
            GUI.skin = _skin;
        }

        if (_showWindow == true)
        {
            // Keeping the returned rect is what lets a drag move the window across frames.
            _windowRect = GUI.Window(0, _windowRect, DoMyWindow, _windowTitle);
        }
        
    }



    void Update()
    {
        // Runs every frame, even while the window is hidden, so Apply saves the strings for the
        // indices as of the last Update.
        _currentQuality = _qualityNames[_qualityGridInt];

        _selectedRes = _resStrings[_resGridInt];

        _currentAniso = _anisoStrings[_anisoOnOffGridInt];

        _currentTexRes = _texResStrings[_texResGridInt];

        _currentVsync = _vsyncStrings[_vsyncGridInt];

        _currentAntiAliasing = _antiAliasingStrings[_antiAliasingGridInt];

        _currentShadowDistance = _shadowDistanceGridInt;
    }



    void DoMyWindow(int windowID)
    {
        // The scroll view lets the page content grow beyond the fixed area.
        GUILayout.BeginArea(_areaRect);

        _scrollPosition = GUILayout.BeginScrollView (_scrollPosition);

        // Both page buttons flip _advanced, so each click switches to the other page.
        if(_advanced == false)  //this is the basic settings
        {
            GUILayout.BeginHorizontal();

                GUILayout.BeginVertical();

                    GUILayout.Label(_displayModeLabel);

                    // Only flips the flag and caption; the mode changes on Apply, when
                    // changeResolution passes _fullScreen to SetResolution.
                    if (GUILayout.Button (_fullScreenButtonText + " " + _fullScreenOnOffText))
                    {
                        changeFullScreenMode();
                    }
        
                    GUILayout.Label (_resolutionLabel);

                    // One column; it returns the clicked index, or the old one when nothing is
                    // clicked.
                    _resGridInt = GUILayout.SelectionGrid(_resGridInt, _resStrings, 1);

                GUILayout.EndVertical();

                GUILayout.FlexibleSpace();

                GUILayout.BeginVertical();

                GUILayout.Label (_qualityLabel);

                _qualityGridInt = GUILayout.SelectionGrid (_qualityGridInt, _qualityNames, 1);
				GUILayout.Space (20);
                GUILayout.Label ("More Settings");
                
                if (GUILayout.Button("Show Advanced Settings"))
                {
                    _advanced = !_advanced;
                }

                GUILayout.EndVertical();

            GUILayout.EndHorizontal();
        }

        else  //this is the advanced settings
        {
            GUILayout.BeginHorizontal();

                GUILayout.BeginVertical();
                GUILayout.Label("Anisotropic Filtering");
                GUILayout.Label("Texture Resolution");
                GUILayout.Label("Vertical Sync");
                GUILayout.Label("AntiAliasing");
                GUILayout.Label("Shadow Draw Distance");
                GUILayout.EndVertical();

                GUILayout.FlexibleSpace();

                GUILayout.BeginVertical();
                
                // The xCount values 2, 3, 3 and 4 put each setting's choices on a single row.
                _anisoOnOffGridInt = GUILayout.SelectionGrid(_anisoOnOffGridInt, _anisoStrings, 2);
                _texResGridInt = GUILayout.SelectionGrid(_texResGridInt, _texResStrings, 3);
                _vsyncGridInt = GUILayout.SelectionGrid(_vsyncGridInt, _vsyncStrings, 3);
                _antiAliasingGridInt = GUILayout.SelectionGrid(_antiAliasingGridInt, _antiAliasingStrings, 4);
                _shadowDistanceGridInt = GUILayout.HorizontalSlider(_shadowDistanceGridInt, 0.0f, _maxShadowDistance);

                GUILayout.BeginHorizontal();
                GUILayout.Label("0");
                GUILayout.FlexibleSpace();
                // Shows the value Update copied from the slider, floored, e.g. 37.8 shows "37".
                GUILayout.Label(Mathf.Floor(_currentShadowDistance).ToString());
                GUILayout.FlexibleSpace();
                GUILayout.Label(_maxShadowDistance.ToString());
                GUILayout.EndHorizontal();
				GUILayout.Space (20);

                if (GUILayout.Button("Show Basic Settings"))
                {
                    _advanced = !_advanced;
                }

                GUILayout.EndVertical();

            GUILayout.EndHorizontal();
        }

        GUILayout.EndScrollView();

        GUILayout.BeginHorizontal();

        GUILayout.FlexibleSpace();

        // Cancel only hides the window; the indices keep the picks that were not applied, so
        // reopening shows them and a later Apply saves them.
        if (GUILayout.Button("Cancel"))
            {
                CancelChanges();
            }
            GUILayout.FlexibleSpace();

        if (GUILayout.Button("Apply"))
            {
                ApplyAllSettings();
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();

        GUILayout.FlexibleSpace ();

        GUILayout.EndHorizontal();

        GUILayout.EndArea();

        if (_isDraggable == true)
        {
            // With no rect, the whole window acts as a drag handle; calling it last lets the
            // controls above take their clicks first.
            GUI.DragWindow();
        }
    }



    //this is when the user presses cancel; it hides the window
    private void CancelChanges()
    {
        _showWindow = false;
    }



    #region apply changes



    /// <summary>
    /// Saves first, then applies; each change method looks up its string and resets its grid index
    /// from it.
    /// </summary>
    private void ApplyAllSettings()
    {
        //save new prefs
        PlayerPrefs.SetString("_gfxResolution", _selectedRes);
        PlayerPrefs.SetString("_gfxFullScreen", _fullScreenOnOffText);
        PlayerPrefs.SetString("_gfxQualityLevel", _currentQuality);
        PlayerPrefs.SetString("_gfxAnisoLevel", _currentAniso);
        PlayerPrefs.SetString("_gfxTexRes", _currentTexRes);
        PlayerPrefs.SetString("_gfxVsync", _currentVsync);
        PlayerPrefs.SetString("_gfxAntiAliasing", _currentAntiAliasing);
        PlayerPrefs.SetFloat("_gfxShadowDistance", _currentShadowDistance);
        // Writes the preferences to storage now instead of waiting for the application to quit.
        PlayerPrefs.Save();

        //now change the settings
        changeResolution();

        changeQualityLevel();

        changeAniso();

        changeTexRes();

        changeVsync();

        changeAntiAliasing();

        changeShadowDistance();
    }



    private void loadResolution()
    {
        // GetString returns an empty string when the key is missing, which matches no entry in
        // changeResolution, so nothing is applied.
        _selectedRes = PlayerPrefs.GetString("_gfxResolution");
        changeResolution();
    }



    private void changeResolution()
    {
        // "AutoDetect" is only written by SetInitialValues; it applies the desktop resolution and
        // leaves _resGridInt unchanged.
        if(_selectedRes == "AutoDetect")
        {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, _fullScreen);
        }

        else
        {
            // Exact string search; on a match, "1280x720" splits into "1280" and "720" for
            // SetResolution.
            for (int i = 0; i < _resStrings.Length; i++)
            {
                if (_selectedRes == _resStrings[i])
                {
                    _resGridInt = i;

                    _resSplit = _selectedRes.Split('x');

                    Screen.SetResolution(int.Parse(_resSplit[0]), int.Parse (_resSplit[1]), _fullScreen);
                }
            }
        }
    }



    private void changeFullScreenMode()
    {
        // Only the flag and caption change here; nothing is saved or applied until Apply.
        _fullScreen = !_fullScreen;

        if(_fullScreen == true)
        {
            _fullScreenOnOffText = _fullScreenOnText;
        }

        else if(_fullScreen == false)
        {
            _fullScreenOnOffText = _fullScreenOffText;
        }
    }



    private void loadFullScreen()
    {
        // Any stored text other than the two captions leaves _fullScreen at the value Awake read
        // from Screen.fullScreen.
        _fullScreenOnOffText = PlayerPrefs.GetString("_gfxFullScreen");

        if(_fullScreenOnOffText == _fullScreenOnText)
        {
            _fullScreen = true;
        }

        else if (_fullScreenOnOffText == _fullScreenOffText)
        {
            _fullScreen = false;
        }
    }



    private void SetInitialValues()
    {
        PlayerPrefs.SetString("_gfxResolution", "AutoDetect");
        // Saves the caption Awake derived from Screen.fullScreen, so the first run keeps the
        // current mode.
        PlayerPrefs.SetString("_gfxFullScreen", _fullScreenOnOffText);
        PlayerPrefs.SetString("_gfxQualityLevel", "Good");
        PlayerPrefs.SetString("_gfxAnisoLevel", "Enabled");
        PlayerPrefs.SetString("_gfxTexRes", "Medium");
        PlayerPrefs.SetString("_gfxVsync", "1");
        PlayerPrefs.SetString("_gfxAntiAliasing", "2x");
        PlayerPrefs.SetFloat("_gfxShadowDistance", _maxShadowDistance);
        PlayerPrefs.Save();
    }



    private void changeQualityLevel()
    {
        // Matches by name; if no name matches, for example when no level is named "Good", the
        // level and index stay unchanged.
        for (int i = 0; i < _qualityNames.Length; i++)
        {
            if(_currentQuality == _qualityNames[i])
            {
                QualitySettings.SetQualityLevel(i);

                _qualityGridInt = i;
            }
        }
    }



    private void loadQualityLevel()
    {
        _currentQuality = PlayerPrefs.GetString("_gfxQualityLevel");
        changeQualityLevel();
    }



    private void loadAnisoLevel()
    {
        _currentAniso = PlayerPrefs.GetString("_gfxAnisoLevel");
        changeAniso();
    }



    private void changeAniso()
    {
        // Any other string, including the empty string returned for a missing key, disables
        // filtering.
        if(_currentAniso == "Enabled")
        {
            _anisoOnOffGridInt = 1;

            QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
        }

        else
        {
            _anisoOnOffGridInt = 0;

            QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
        }
    }



    private void loadTexRes()
    {
        _currentTexRes = PlayerPrefs.GetString("_gfxTexRes");
        changeTexRes();
    }



    private void changeTexRes()
    {
        switch (_currentTexRes)
        {
            case "Low":
                _texResGridInt = 0;
                // masterTextureLimit 2 drops textures to a quarter of their size, 1 to half, and 0
                // keeps full size.
                QualitySettings.masterTextureLimit = 2;
                break;

            case "Medium":
                _texResGridInt = 1;
                QualitySettings.masterTextureLimit = 1;
                break;

            case "High":
                _texResGridInt = 2;
                QualitySettings.masterTextureLimit = 0;
                break;

            default:
                // An unrecognised string gives full-size textures but leaves _texResGridInt as it
                // was.
                QualitySettings.masterTextureLimit = 0;
                break;
        }
    }



    private void loadVsync()
    {
        _currentVsync = PlayerPrefs.GetString("_gfxVsync");
        changeVsync();
    }



    private void changeVsync()
    {
        switch (_currentVsync)
        {
            case "0":
                _vsyncGridInt = 0;
                QualitySettings.vSyncCount = 0;
                break;

            case "1":
                _vsyncGridInt = 1;
                QualitySettings.vSyncCount = 1;
                break;

            case "2":
                _vsyncGridInt = 2;
                QualitySettings.vSyncCount = 2;
                break;

            default:
                // An unrecognised string falls back to one vertical blank and index 1.
                _vsyncGridInt = 1;
                QualitySettings.vSyncCount = 1;
                break;
        }
    }



    private void loadAntiAliasing()
    {
        _currentAntiAliasing = PlayerPrefs.GetString("_gfxAntiAliasing");
        changeAntiAliasing();
    }
    
    

    private void changeAntiAliasing()
    {
        switch (_currentAntiAliasing)
        {
            case "0x":
                _antiAliasingGridInt = 0;
                QualitySettings.antiAliasing = 0;
                break;

            case "2x":
                _antiAliasingGridInt = 1;
                QualitySettings.antiAliasing = 2;
                break;

            case "4x":
                _antiAliasingGridInt = 2;
                QualitySettings.antiAliasing = 4;
                break;

            case "8x":
                _antiAliasingGridInt = 3;
                QualitySettings.antiAliasing = 8;
                break;

            default:
                // An unrecognised string falls back to 4x, which is index 2.
                _antiAliasingGridInt = 2;
                QualitySettings.antiAliasing = 4;
                break;
        }
    }
    


    private void loadShadowDistance()
    {
        // GetFloat returns 0 when the key is missing.
        _currentShadowDistance = PlayerPrefs.GetFloat("_gfxShadowDistance");
        changeShadowDistance();
    }
    


    private void changeShadowDistance()
    {
        // Copies the value into the slider so the window shows the loaded distance.
        _shadowDistanceGridInt = _currentShadowDistance;
        QualitySettings.shadowDistance = _currentShadowDistance;
    }



    #endregion // apply changes
}
