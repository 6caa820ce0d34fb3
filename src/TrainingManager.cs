using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

/// <summary>
/// Leads the player through the trainings of the training data and runs the level-ups.
/// </summary>
/// <remarks>
/// The steps are one list; a step marked isPrimary starts a training, which runs step by step up to
/// the next such step. The first training is the tutorial of a new player: the key of its current
/// step is kept in the tute_step pref, so a restart resumes it (at the step's loadSkip when it names
/// one), and "finished" once it is over. The events start other trainings by their first step:
/// num_runs on the listed runs of the app (counted in num_runs), on_levelup on reaching the listed
/// levels, each_runs on every run, the higher priority first. Trainings and level-ups wait in one
/// queue and run one at a time.
/// A step is finished by its listener (a TrainingFocusListener showing the arrow), by the closing of
/// its mentor popup (dialog) or, for open, when the building named by inBuilding has been opened.
/// While the current step is locked, everything the player could do besides that step is refused.
/// </remarks>
public class TrainingManager : LoadingStateHandler
{
    public enum TrainingType
    {
        tutorial,
        levelup
    }

    public delegate void LevelupEndsHandler();

    /// <summary>
    /// The tute_step value once the tutorial is over.
    /// </summary>
    private const string TutorialFinished = "finished";

    /// <summary>
    /// Stands for "no step" in StepChanged.
    /// </summary>
    private static readonly TrainingStep NoStep = new TrainingStep();

    private static TrainingManager _instance;

    /// <summary>
    /// Raised once a level-up has been shown and the game may show what the new level brings.
    /// </summary>
    public event LevelupEndsHandler OnLevelupEnds;

    public event Events.TrainingStepChanged StepChanged;

    /// <summary>
    /// Asks the building of this type to be opened.
    /// </summary>
    public event Action<string> OnOpenBuilding;

    private TrainingData _data;
    private readonly Queue<TrainingQueueData> _queue = new Queue<TrainingQueueData>();
    private TrainingQueueData _running;
    private TrainingStep _currentStep;
    private TrainingStep _lastStep = NoStep;
    private BasePopup _dialogPopup;
    private BasePopup _levelupPopup;
    private bool _trainingEnabled;

    /// <summary>
    /// The tutorial is the steps before this index.
    /// </summary>
    private int _tutorialLength;

    /// <summary>
    /// Index of the tutorial step reached; _tutorialLength once the tutorial is over.
    /// </summary>
    private int _tutorialIndex;

    public static TrainingManager instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<TrainingManager>();
            return _instance;
        }
    }

    /// <summary>
    /// True while the current step keeps the player to itself.
    /// </summary>
    public bool locked
    {
        get { return _currentStep != null && _currentStep.locked; }
    }

    protected override Task Awake()
    {
        Task awake = base.Awake();
        _player.LevelUp += Player_LevelUpHandler;
        return awake;
    }

    /// <summary>
    /// Reads the training data from the script's "training" instance (@steps and @events), counts this
    /// run and takes up the tutorial where the player left it. Nothing is trained during a map visit
    /// or with skipTraining.
    /// </summary>
    public void Load()
    {
        _data = new TrainingData();
        _data.CreateData(_scriptEngine.GetVariable("@steps", new ExecutionContext("training")).AsMap.Values,
            _scriptEngine.GetVariable("@events", new ExecutionContext("training")).AsMap.Values);

        TrainingStep[] steps = _data.traningSteps;
        _tutorialLength = 0;
        while (_tutorialLength < steps.Length && (_tutorialLength == 0 || !steps[_tutorialLength].isPrimary))
            _tutorialLength++;

        _trainingEnabled = !AppController.MAP_VISIT && !_appController.skipTraining;
        if (!_trainingEnabled)
        {
            _tutorialIndex = _tutorialLength;
            return;
        }

        int run = UserPrefs.GetInt(UserPrefs.prefKey.num_runs) + 1;
        UserPrefs.SetInt(UserPrefs.prefKey.num_runs, run);

        string savedStep = UserPrefs.GetString(UserPrefs.prefKey.tute_step);
        if (savedStep == TutorialFinished)
        {
            _tutorialIndex = _tutorialLength;
        }
        else if (_data.steps.ContainsKey(savedStep))
        {
            TrainingStep step = _data.steps[savedStep];
            _tutorialIndex = IndexOf(string.IsNullOrEmpty(step.loadSkip) ? step.key : step.loadSkip);
        }
        else
        {
            _tutorialIndex = 0;
        }

        if (_tutorialIndex < _tutorialLength)
            _queue.Enqueue(new TrainingQueueData(steps[_tutorialIndex].key));

        foreach (TrainingEvent trainingEvent in _data.events.Where(x => x.type == "num_runs" && x.numRunsList.Contains(run)))
            _queue.Enqueue(new TrainingQueueData(trainingEvent.key));
        foreach (TrainingEvent trainingEvent in _data.events.Where(x => x.type == "each_runs").OrderByDescending(x => x.priorityValue))
            _queue.Enqueue(new TrainingQueueData(trainingEvent.key));

        // The first training is taken now, so that locked holds while the map loads; it starts
        // when the loader has gone.
        if (_queue.Count > 0)
        {
            _running = _queue.Dequeue();
            EnterStep(_data.steps[_running.key], false);
        }
    }

    public string GetCurrentStepKey()
    {
        return _currentStep != null ? _currentStep.key : string.Empty;
    }

    /// <summary>
    /// True once the tutorial has gone past the step of this key, or when there is no tutorial to run.
    /// </summary>
    public bool PassedFrom(string key)
    {
        return _tutorialIndex >= _tutorialLength || (_data.steps.ContainsKey(key) && _tutorialIndex > IndexOf(key));
    }

    /// <summary>
    /// Moves on to the next step when key is the current step's; other keys are ignored.
    /// </summary>
    public void OnStepFinished(string key)
    {
        if (_currentStep == null || key != _currentStep.key)
            return;

        CancelInvoke(nameof(BeginCurrentStep));
        _dialogPopup = null;
        _lastStep = _currentStep;
        int next = IndexOf(_currentStep.key) + 1;
        if (next < _data.traningSteps.Length && !_data.traningSteps[next].isPrimary)
            EnterStep(_data.traningSteps[next], true);
        else
            EndTraining();
    }

    protected override Task OnLoaderKilled()
    {
        _popupManager.Removed += PopupManager_RemovedHandler;
        if (_currentStep != null)
            BeginAfterDelay();
        else
            RunNext();
        return Task.CompletedTask;
    }

    private void EnterStep(TrainingStep step, bool begin)
    {
        _currentStep = step;
        int index = IndexOf(step.key);
        if (index < _tutorialLength)
        {
            _tutorialIndex = index;
            UserPrefs.SetString(UserPrefs.prefKey.tute_step, step.key);
        }
        if (begin)
            BeginAfterDelay();
    }

    private void BeginAfterDelay()
    {
        if (_currentStep.delay > 0)
            Invoke(nameof(BeginCurrentStep), _currentStep.delay);
        else
            BeginCurrentStep();
    }

    /// <summary>
    /// Tells the listeners first, so that a listener locking the buttons does not lock the mentor
    /// popup opened after it.
    /// </summary>
    private void BeginCurrentStep()
    {
        TrainingStep step = _currentStep;
        if (step.closeAll)
        {
            _popupManager.RemoveAll();
            _navigator.PopAll();
        }

        if (StepChanged != null)
            StepChanged(this, new Events.TrainingEventArgs(_lastStep, step));

        switch (step.type)
        {
            case TrainingStep.Types.dialog:
                Dictionary<string, object> bundle = new Dictionary<string, object>
                {
                    { "title", step.key + "_title" },
                    { "message", step.key + "_message" }
                };
                if (!string.IsNullOrEmpty(step.tutor))
                    bundle.Add("mentor", step.tutor);
                _dialogPopup = _popupManager.Add(PopupManager.PopupType.simpleMentor, bundle);
                break;
            case TrainingStep.Types.open:
                if (OnOpenBuilding != null)
                    OnOpenBuilding(step.inBuilding);
                break;
        }
    }

    private void EndTraining()
    {
        if (IndexOf(_lastStep.key) < _tutorialLength)
        {
            _tutorialIndex = _tutorialLength;
            UserPrefs.SetString(UserPrefs.prefKey.tute_step, TutorialFinished);
        }

        _currentStep = null;
        TrainingStep lastStep = _lastStep;
        _lastStep = NoStep;
        if (StepChanged != null)
            StepChanged(this, new Events.TrainingEventArgs(lastStep, NoStep));
        RunNext();
    }

    /// <summary>
    /// Starts the next training or level-up of the queue, if any.
    /// </summary>
    private void RunNext()
    {
        _running = null;
        if (_queue.Count == 0)
            return;

        _running = _queue.Dequeue();
        if (_running.type == TrainingType.levelup)
            _levelupPopup = _popupManager.Add(PopupManager.PopupType.nextLevelInfo);
        else
            EnterStep(_data.steps[_running.key], true);
    }

    /// <summary>
    /// The player's level follows the xp, one level at a time. Each level reached after loading is
    /// shown (then OnLevelupEnds) and brings the trainings of its on_levelup events.
    /// </summary>
    private void Player_LevelUpHandler(Player sender, PlayerEvent.PlayerChangesArgs args)
    {
        while (sender.xp >= sender.maxXp && sender.maxXp > sender.minXp)
        {
            sender.level++;
            if (_appController.loadingState != AppController.LoadingStates.loaderKilled)
                continue;

            _queue.Enqueue(new TrainingQueueData(TrainingType.levelup));
            if (_trainingEnabled)
            {
                foreach (TrainingEvent trainingEvent in _data.events.Where(x => x.type == "on_levelup" && x.onLevelUp.Contains(sender.level)))
                    _queue.Enqueue(new TrainingQueueData(trainingEvent.key));
            }
        }

        if (_running == null && _appController.loadingState == AppController.LoadingStates.loaderKilled)
            RunNext();
    }

    private void PopupManager_RemovedHandler(PopupManager sender, PopupEvent.Args args)
    {
        if (_dialogPopup != null && args.popup == _dialogPopup)
        {
            OnStepFinished(_currentStep.key);
        }
        else if (_levelupPopup != null && args.popup == _levelupPopup)
        {
            _levelupPopup = null;
            if (OnLevelupEnds != null)
                OnLevelupEnds();
            RunNext();
        }
    }

    private int IndexOf(string key)
    {
        return Array.IndexOf(_data.traningSteps, _data.steps[key]);
    }
}
