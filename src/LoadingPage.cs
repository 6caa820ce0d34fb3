/*
 * Loading screen: at start it shows the version, a random tip and a story, may play music, and
 * subscribes to the app controller's state changes. Each new progress report advances the slider
 * by a fixed step, and the loadingUser state swaps to the next story. On loaded it stops
 * listening, fills the slider, then destroys itself and reports loaderKilled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingPage : NorletraObject
{
    public float tweenTime = 0.8f;
    public Slider slider;
    public Text versionText;
    public TextLocalization tipsText;
    public TextLocalization storiesText;
    public CanvasGroup canvasGroup;
    public AudioSource loadingAudioSource;
    public AudioListener loadingAudioListener;

    float progress;
    int storyIndex;
    List<string> stories;
    int loadingStatesCount;

    int _sliderIncreaseRate = 0;
    /// <summary>
    /// The step is the slider range split across the gaps between loading states: maxValue 100 with
    /// 5 states gives 100 / 4 = 25. It is computed on first use after Start sets the state count,
    /// and cached while nonzero.
    /// </summary>
    public int sliderIncreaseRate
    {
        get
        {
            if (_sliderIncreaseRate != 0)
                return _sliderIncreaseRate;

            if (loadingStatesCount == 0 || slider == null)
            {
                Debug.LogWarning("There is a problem in loading states or the loading slider during the loading process.");
            }
            else
            {
                _sliderIncreaseRate = (int)slider.maxValue / (loadingStatesCount - 1);
            }
            return _sliderIncreaseRate;
        }
    }

    void Start()
    {
        versionText.text = _localization.GetNumbers(_appController.appConfig.bundleVersion, false);

        // ShowTips
        int lastTipIndex;
        if (_localization.GetIndexedKeysEndIndex("tip__", 1, out lastTipIndex))
        {
            // Int Random.Range excludes its maximum, so this picks a tip from 1 through
            // lastTipIndex.
            int rndTip = Random.Range(1, lastTipIndex + 1);
            tipsText.SetText(false, _localization.GetString("tip__" + rndTip));
        }

        // Check BackgroundMusic
        CheckBackgroundMusic();

        _appController.StateChanged += AppController_StateChangedHandler;

        // Stories
        stories = new List<string>();

        int lastStoryIndex;
        if (_localization.GetIndexedKeysEndIndex("loading_story_", 0, out lastStoryIndex))
        {
            for (int i = 0; i <= lastStoryIndex; i++)
            {
                stories.Add(_localization.GetString("loading_story_" + i));
            }
        }
        else
        {
            stories = new List<string>() { string.Empty, string.Empty };
        }
        // The excluded maximum keeps storyIndex at most Count - 2, so ShowStory's storyIndex + 1
        // stays in range. With the two empty fallback entries, the index is 0 and ShowStory shows
        // entry 1.
        storyIndex = Random.Range(0, stories.Count - 1);
        storiesText.SetText(false, stories[storyIndex]);

        // loadingStatesCount
        loadingStatesCount = System.Enum.GetValues(typeof(AppController.LoadingStates)).Length;
    }

    void Awake()
    {
        AppController.instance.OnDestroyEnd += Instance_OnDestroyEnd;

    }

    /// <summary>
    /// Runs once: it unsubscribes itself, then attaches the state-change handler.
    /// </summary>
    private void Instance_OnDestroyEnd(GameObject sender)
    {
        AppController.instance.OnDestroyEnd -= Instance_OnDestroyEnd;
        _appController.StateChanged += AppController_StateChangedHandler;

    }

    /// <summary>
    /// Music plays unless the preference holds a value other than 1; the default of 1 means it is
    /// on when the preference was never set.
    /// </summary>
    void CheckBackgroundMusic()
    {
        // Background music
        if (UserPrefs.GetInt(UserPrefs.prefKey.bckg_music_enabled, 1) == 1)
        {
            loadingAudioSource.Play();
        }
    }

    void AppController_StateChangedHandler(AppController sender, Events.StateChangeEventArgs args)
    {
        // Repeated progress values and states past loaded are ignored, so the slider advances
        // once per distinct progress report.
        if (progress == args.progress ||
            args.loadingState > AppController.LoadingStates.loaded)
        {
            return;
        }

        progress = args.progress;

        slider.value += sliderIncreaseRate;

        switch (args.loadingState)
        {
            case AppController.LoadingStates.loadingUser:
                {
                    loadingAudioListener.enabled = false;
                    ShowStory();
                }
                break;
            case AppController.LoadingStates.loaded:
                {
                    // Unsubscribing first stops later state reports from moving the slider.
                    // LoadingComplete then sets the slider to its maximum after 0.05 seconds, and
                    // Killed follows 0.25 seconds after that.
                    _appController.StateChanged -= AppController_StateChangedHandler;
                    Invoke("LoadingComplete", 0.05f);
                }
                break;
            default:
                break;
        }
    }

    void LoadingComplete()
    {
        slider.value = slider.maxValue;
        LoadingCompleted();
    }

    void SetState_OnUpdate(float value)
    {
        slider.value = value;
    }

    void ShowStory()
    {
        storiesText.SetText(false, stories[storyIndex + 1]);
    }

    void LoadingCompleted()
    {
        Invoke("Killed", 0.25f);
    }

    void Killed()
    {
        // The loader is removed before announcing loaderKilled: the loading page is all the loading
        // scene holds here, as the map's objects are made in the active scene too.
        Destroy(gameObject);
        _appController.ChangeState(AppController.LoadingStates.loaderKilled, 0);
    }
}
