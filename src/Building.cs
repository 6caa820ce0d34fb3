using System;
using System.Collections.Generic;
using UnityEngine;
using Thrift;

/// <summary>
/// A building on the map. A new one is a preview the player moves and turns, then pays for; it is
/// under construction for the rules script's @constructionTime, waits to be opened by a tap, and is
/// then in use (normal). An upgrade or an obstacle's removal pays @upgradeRequirements and runs
/// @upgradeTime the same way. Its state, level, tile and work times live in its BuildingData, and
/// each step the player takes is reported to the server as an event.
/// </summary>
public class Building : MapElement, IContext
{
    private static bool _editMode;

    /// <summary>
    /// True while the map is in edit mode, where buildings are picked up, moved, turned and
    /// removed; every change is announced through OnEditModeChange.
    /// </summary>
    public static bool EDIT_MODE
    {
        get { return _editMode; }
        set
        {
            if (_editMode == value)
                return;
            _editMode = value;
            if (OnEditModeChange != null)
                OnEditModeChange(new BuildingEvent.EditModeEventArgs(value));
        }
    }

    public static event BuildingEvent.EditModeChangeHandler OnEditModeChange;

    public event BuildingEvent.StateEvent StateChanged;

    /// <summary>
    /// Raised when the building leaves the map, removed or its preview cancelled.
    /// </summary>
    public event BuildingEvent.DestroyEvent OnDestroy;

    private State _state;
    private IContext _context;

    public State state
    {
        get { return _state; }
    }

    /// <summary>
    /// 0 until the building is first built (or unlocked); each finished upgrade adds one.
    /// </summary>
    public int level { get; private set; }

    public bool selected { get; private set; }

    public int unlockLevel
    {
        get { return GetVariable("unlockLevel").AsInt; }
    }

    /// <summary>
    /// True while the player's level is below the building's unlock level.
    /// </summary>
    public bool locked
    {
        get { return _player.level < unlockLevel; }
    }

    public bool isMaxedLevel
    {
        get { return level >= assetRules.numLevels; }
    }

    public Requirements constructionRequirements
    {
        get { return new Requirements(GetVariable("constructionRequirements").AsMap); }
    }

    public Requirements upgradeRequirements
    {
        get { return new Requirements(GetVariable("upgradeRequirements").AsMap); }
    }

    public override void Init(BuildingData buildingData)
    {
        base.Init(buildingData);
        level = buildingData.Level;
        _state = (State)buildingData.State;

        StateChanged -= StateChangeHandler;
        StateChanged += StateChangeHandler;
        VariationChange -= Building_VariationChangeHandler;
        VariationChange += Building_VariationChangeHandler;

        if (_state == State.underConstruction)
            StartWorkCountdown();
    }

    /// <summary>
    /// The rules script's @name of the building's kind, read with the building as target.
    /// </summary>
    public Variant GetVariable(string name)
    {
        return _scriptEngine.GetVariable("@" + name, new ExecutionContext(typeString, this));
    }

    public Variant getVariable(string varName)
    {
        return context.getVariable(varName);
    }

    public void setVariable(string varName, Variant value)
    {
        context.setVariable(varName, value);
    }

    /// <summary>
    /// Selects the building; a hold (holdSelect) picks it up for moving. A tap on a finished
    /// building waiting to be opened opens it instead and answers false, so no screen follows.
    /// A tap on an obstacle or a building not yet unlocked (level 0) shows the obstacle screen, on
    /// a decoration the decoration screen. Selecting a building already selected shows nothing
    /// again.
    /// </summary>
    public override bool Select(bool holdSelect = false)
    {
        if (IsLockedForTraining())
            return false;

        // A building the player's level has not unlocked only tells the level it unlocks at.
        if (locked)
        {
            LogManager.instance.Alert("locked_building_with_name", LogManager.Type.info, GUIUtils.GetColor(GUIUtils.Colors.availabledWhite),
                LogManager.AlertPosition.middle, _localization.GetString(typeString), unlockLevel.ToString());
            return false;
        }

        bool wasSelected = selected;
        MapElement previous = _sceneManager.mapElements.selectedMapElement;
        if (previous != null && previous != this)
            previous.DeSelect();

        selected = true;
        isStationary = holdSelect;
        DispatchSelectEvent(true, isStationary);

        // A building picked up is the one the edit mode screen moves, turns and removes.
        if (holdSelect && state != State.preview)
            _navigator.Push(Navigator.ScreenType.editmode, new ScreenArgs(this));

        if (state == State.opening && !holdSelect)
        {
            Open();
            return false;
        }

        if (!wasSelected && !holdSelect && state == State.normal)
        {
            if (this is Obstacle || level == 0)
                _navigator.Push(Navigator.ScreenType.obstacle, new ScreenArgs(this));
            else if (this is Decorative)
                _navigator.Push(Navigator.ScreenType.decoration, new ScreenArgs(this));
        }
        return true;
    }

    /// <summary>
    /// Deselects the building; a changed facing is then reported, except for a preview, whose
    /// facing goes with its construction. False when it was not selected.
    /// </summary>
    public override bool DeSelect()
    {
        bool wasSelected = selected;
        selected = false;
        isStationary = false;
        DispatchSelectEvent(false, false);
        if (state != State.preview)
            base.DeSelect();
        return wasSelected;
    }

    public override bool CanStationarySelect()
    {
        return assetRules.movable && state != State.preview;
    }

    /// <summary>
    /// The building's transform follows each move.
    /// </summary>
    public override void DispatchMoveEvent(BuildingEvent.MoveEventArgs moveArgs)
    {
        transform.position = moveArgs.position;
        base.DispatchMoveEvent(moveArgs);
    }

    /// <summary>
    /// The floor is the tens digit of the variation; the facing digit stays.
    /// </summary>
    public void DispatchFloorChange(int floor)
    {
        variation = floor * 10 + variation % 10;
        VariationChangeEventFire();
    }

    /// <summary>
    /// Builds the previewed building where it stands: pays @constructionRequirements and starts
    /// @constructionTime. When the player has too little, the missing-resources popup offers the
    /// rest for gems; buying calls Construct again with the popup's args (args.data holds the gems
    /// spent), cancelling removes the preview.
    /// </summary>
    public void Construct(BaseConfirmPopup.BasePopupArgs args)
    {
        Requirements requirements = constructionRequirements;
        if (!requirements.enough)
        {
            OpenBuyRequirementsPopup(requirements);
            return;
        }

        foreach (Requirement requirement in requirements)
        {
            _player.RemoveResource(requirement);
        }
        _player.UpdateMoneyGUI(true);
        _player.UpdateResourceGUI(true);

        TileTouchHandler.PREVIEWED_ELEMENT = null;
        TileTouchHandler.ClearDisplacedElement();
        _tileManager2.PlaceByTransformPosition(this);
        buildingData.Variant = variation;
        _player.buildingCount.Add(type, 1);

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("buildingId", id.ToString());
        parameters.Add("type", typeString);
        parameters.Add("x", buildingData.X.ToString());
        parameters.Add("z", buildingData.Z.ToString());
        parameters.Add("variation", variation.ToString());
        parameters.Add("gems", (args != null && args.data != null ? (int)args.data : 0).ToString());
        parameters.Add("cgem", _player.pearl.ToString());
        _networkManager.AddEvent("OnConstruct", parameters);

        DeSelect();
        StartWork(GetVariable("constructionTime").AsInt);
    }

    /// <summary>
    /// Removes a preview from the map; a building already built stays.
    /// </summary>
    public void CancelCreate()
    {
        if (state != State.preview)
            return;

        TileTouchHandler.PREVIEWED_ELEMENT = null;
        TileTouchHandler.ClearDisplacedElement();
        DeSelect();
        RemoveFromMap();
    }

    /// <summary>
    /// Moves the building to the nearest free place it fits.
    /// </summary>
    public void MoveBackToEmptySpace()
    {
        IntVector2 corner = _tileManager2.GetProperPosition(size, type, transform.position);
        TileData tile = _tileManager2.GetTile(corner.x, corner.z);
        // The place found is free, so every tile of the grid is.
        List<bool> grid = new List<bool>();
        for (int i = 0; i < size.x * size.z; i++)
        {
            grid.Add(true);
        }
        DispatchMoveEvent(new BuildingEvent.MoveEventArgs(_tileManager2.GetCenterPosition(tile.globalPosition, size), grid, false, true));
    }

    /// <summary>
    /// Pays @upgradeRequirements (the caller made sure they are there; gemCount is what buying the
    /// missing part cost) and starts @upgradeTime; the level goes up when it ends.
    /// </summary>
    public virtual bool Upgrade(int gemCount = 0)
    {
        Requirements requirements = upgradeRequirements;
        if (!requirements.enough)
            return false;

        foreach (Requirement requirement in requirements)
        {
            _player.RemoveResource(requirement);
        }

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("buildingId", id.ToString());
        parameters.Add("type", typeString);
        parameters.Add("gems", gemCount.ToString());
        parameters.Add("cgem", _player.pearl.ToString());
        _networkManager.AddEvent("OnUpgrade", parameters);

        StartWork(GetVariable("upgradeTime").AsInt);
        return true;
    }

    /// <summary>
    /// Takes the building off the map for good and tells the server.
    /// </summary>
    internal virtual bool DestroyBuilding()
    {
        if (selected)
            DeSelect();

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("buildingId", id.ToString());
        parameters.Add("type", typeString);
        _networkManager.AddEvent("OnDestroyBuilding", parameters);

        _player.buildingCount.Add(type, -1);
        RemoveFromMap();
        return true;
    }

    /// <summary>
    /// Runs the work countdown while the building is under construction.
    /// </summary>
    protected virtual void StateChangeHandler(Building sender, BuildingEvent.StateArgs args)
    {
        if (args.newState == State.underConstruction)
            StartWorkCountdown();
        else if (args.oldState == State.underConstruction)
            StopCountdown();
    }

    protected void SetState(State newState)
    {
        State oldState = _state;
        if (oldState == newState)
            return;
        _state = newState;
        buildingData.State = (int)newState;
        if (StateChanged != null)
            StateChanged(this, new BuildingEvent.StateArgs(newState, oldState));
    }

    /// <summary>
    /// Called by TileManager2 when the building has been recorded on the tiles from column x and
    /// row z; a built building that changed place reports it.
    /// </summary>
    internal void Placed(int x, int z)
    {
        if (buildingData.__isset.x && buildingData.__isset.z && buildingData.X == x && buildingData.Z == z)
            return;
        buildingData.X = x;
        buildingData.Z = z;
        if (state == State.preview)
            return;

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("buildingId", id.ToString());
        parameters.Add("x", x.ToString());
        parameters.Add("z", z.ToString());
        _networkManager.AddEvent("OnMove", parameters);
    }

    private IContext context
    {
        get
        {
            if (_context == null)
                _context = new Context(this);
            return _context;
        }
    }

    /// <summary>
    /// Work of no time ends at once; other work puts the building under construction until its
    /// finish time.
    /// </summary>
    private void StartWork(int time)
    {
        int now = TimeManagerCore.UtcNowTimestamp;
        buildingData.StartTime = now;
        buildingData.FinishTime = now + time;
        if (time <= 0)
        {
            level++;
            buildingData.Level = level;
            SetState(State.normal);
            return;
        }
        SetState(State.underConstruction);
    }

    /// <summary>
    /// Seconds left of the work under way, 0 when none.
    /// </summary>
    public int constructionRemainingTime
    {
        get { return Math.Max(0, buildingData.FinishTime - TimeManagerCore.UtcNowTimestamp); }
    }

    /// <summary>
    /// Work whose finish time has passed (while the game was closed) ends at once.
    /// </summary>
    private void StartWorkCountdown()
    {
        int remaining = buildingData.FinishTime - TimeManagerCore.UtcNowTimestamp;
        if (remaining <= 0)
        {
            FinishWork();
            return;
        }
        StartCountdown(remaining, Work_CountdownCallback);
    }

    private void Work_CountdownCallback(int remaining, int elapsed, int total)
    {
        if (remaining > 0)
            return;
        StopCountdown();
        FinishWork();
    }

    /// <summary>
    /// The work is done: one level more, and the building waits to be opened.
    /// </summary>
    private void FinishWork()
    {
        level++;
        buildingData.Level = level;
        SetState(State.opening);
    }

    /// <summary>
    /// The finished work is taken into use.
    /// </summary>
    private void Open()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("buildingId", id.ToString());
        parameters.Add("building", typeString);
        _networkManager.AddEvent("OnOpen", parameters);

        SetState(State.normal);
    }

    private void OpenBuyRequirementsPopup(Requirements requirements)
    {
        BaseConfirmPopup popup = _popupManager.AddBuyRequirements(requirements);
        popup.OnAccept += BuyRequirementsPopup_AcceptHandler;
        popup.OnCancel += BuyRequirementsPopup_CancelHandler;
    }

    private void BuyRequirementsPopup_AcceptHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args)
    {
        sender.OnAccept -= BuyRequirementsPopup_AcceptHandler;
        sender.OnCancel -= BuyRequirementsPopup_CancelHandler;
        Construct(args);
    }

    private void BuyRequirementsPopup_CancelHandler(BaseConfirmPopup sender, BaseConfirmPopup.BasePopupArgs args)
    {
        sender.OnAccept -= BuyRequirementsPopup_AcceptHandler;
        sender.OnCancel -= BuyRequirementsPopup_CancelHandler;
        CancelCreate();
    }

    /// <summary>
    /// A preview's facing is part of its construction, so its record follows every turn.
    /// </summary>
    private void Building_VariationChangeHandler(MapElement sender, BuildingEvent.VariationChangeEventArgs args)
    {
        if (state == State.preview)
            buildingData.Variant = args.variation;
    }

    private void RemoveFromMap()
    {
        StopCountdown();
        _tileManager2.ClearTiles(this);
        _sceneManager.RemoveMapElement(this);
        if (OnDestroy != null)
            OnDestroy(this);
        Destroy(gameObject);
    }
}
