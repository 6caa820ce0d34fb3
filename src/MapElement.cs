/*
 * Base for elements placed on the map: it takes its id, type and variation from server building
 * data and sends variation changes back to the network manager. Its size comes from the script
 * engine and its asset rules from the app controller, each looked up lazily and cached. Init must
 * run before anything that reads buildingData. A rotation changes the variation locally and raises
 * VariationChange; DeSelect then sends the new variation to the server, once and only if it
 * differs from the stored one.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Base class of all objects which are located at the map
/// (eg: MapTile , MapBuilding , MapShop , MapObject , MapHut , MapHouse , MapFarm , MapExtension , ...etc)
/// also checks if this object is locked (by [lock] command) or not.
///
/// provides basic APIs for these objects.
/// </summary>
public class MapElement : XameenObject
{
  /// <summary>
  /// Backing delegate for Selected, kept private so the add accessor can filter out a handler that
  /// is already subscribed.
  /// </summary>
  private BuildingEvent.SelectEvent _Selected;
  public event BuildingEvent.SelectEvent Selected
  {
    add
    {
      // Delegate equality makes re-adding the same method on the same target a no-op, so a handler
      // cannot run twice per selection.
      if (_Selected == null || !_Selected.GetInvocationList().Contains(value))
      {
        _Selected += value;
      }
    }
    remove { _Selected -= value; }
  }
  public event BuildingEvent.MoveEvent Move;
  public event BuildingEvent.VariationChangeEvent VariationChange;

  /// <summary>
  /// Numbers are cast straight from buildingData.Type in Init, so existing values must stay
  /// unchanged; entries without a number continue from the previous one.
  /// </summary>
  public enum Type
  {
    none = -1,

    // administration type
    townHall = 1,
    storage,
    tradeCenter,
    shop,
    club,
    wizard,

    // home building
    farm = 101,
    garden = 104,
    cow = 106,
    goat = 107,
    hen = 108,
    mill = 102,
    mine = 113,
    bakery = 103,
    grocery = 105,
    dairy = 109,
    vendorWheels = 112,
    sawmill = 111,

    pottery = 114,
    woodcraft = 115,
    glassWorks = 119,
    woolWorks = 110,
    coppersmith = 118,
    textile = 116,
    blacksmith = 117,
    carpetWorks = 120,

    caravansary = 201,
    harbor,

    bush = 301,
    tree,
    stone,
    extension,
    basicExtension,
    mediumExtension,
    advancedExtension,
    impossibleExtension,

    bridge = 401,
    shirdal,
    cubeFlower,
    circleFlower,
    willowTree,
    elmTree,
    pineTree,
    boxFlower,
    flowerChenarBlue,
    flowerChenarGreen,
    flowerChenarRed,
    flowerFritillaria,
    flowerGranium,
    flowerLotus,
    flowerWhite,
    treeNarvan,
    treePalm,
    treeShirdal,

    kingStatue = 441,
    shirdalStatue,
    columnBroken,
    columnWhole,
    columnClockLong,
    columnClockShort,
    columnCylinderLong,
    columnCylinderShort,
    waterWell,

    simpleRock = 451,
    flowerRock,
    lakeRock,

    kavianiStand = 461,
    mastStand1,
    mastStand2,
    bench,

    circleShirdalFountain = 471,
    circleWorkerFountain,
    cubeShirdalFountain,
    cubeWorkerFountain,
    lionsFountain,
    blueOctagonalFountain,
    lightOctagonalFountain,

    cubeGrass = 481,
    boxGrass,

    fixedBlock = 501,
    stonyBlock,
    dirtBlock,
    calcareousBlock,
    brickyBlock,
    marbleBlock,
    gravelBlock,
    brickyBlock2,
    kashiBlock,

    hut = 601,
    house,
    palace,

    /// <summary>
    /// Continues from palace (603), so smallHut is 604.
    /// </summary>
    smallHut,
    smallHouse,
    smallPalace,

    // port buildings
    harborShip = 701,
    coopShip,
    lighthouse = 710,

    // worker 1001 - 1099
    farmer = 1001,
    rancher,
    baker,
    dealer,
    vendor,
    miner,

    glazier,
    spinner,
    weaver,
    smithy,

    // unlockables
    falcon = 1100,
    pigeonGroup,
    seagull,
    swallow,
    blackFish,
    goldenFish,
    redFish,
    stripedFish,

    // NewYear 2000-3000
    candleCone = 2001,
    candleLotus,
    fruitBasket,
    hafezBook,
    nuts,
    pomegranateBig,
    pomegranateSmall,
    watermelon,
    lotusPool,
    whiteNargess,
    yellowNargess,
    flowerOrchid,
    flowerRose,
    sunflower,
    goldenGoat,
    goldenSimurgh,
    musician,
    philosopher,
    nowrouzSir,
    nowrouzSibRed,
    nowrouzSibYellow,
    nowrouzSibGreen,
    nowrouzSeke,
    nowrouzSenjed,
    nowrouzSamanou,
    nowrouzSomagh,
    nowrouzSerke,
    nowrouzHyacinthViolet,
    nowrouzHyacinthPink,
    nowrouzSabze,
    nowrouzGoldenfish,
    nowrouzMirror,
    nowrouzCandle,
    nowrouzEggsFirst,
    nowrouzEggsSecond,
    nowrouzEggsThird,
    yellowTulip,
    whiteTulip,
    violetTulip,
    redTulip,
    pinkHyacinth,
    violetHyacinth,

    // 2019 Pigs
    pigStatue,

    // Fence
    woodenFenceWallTop = 2100,
    woodenFenceWallBottom,
    woodenFenceTop,
    woodenFenceBottom,
    woodenFenceCorner,
    adobeFenceWall,
    adobeFenceTop,
    adobeFenceBottom,
    adobeFenceCorner,
    grassFenceWall,
    grassFenceTop,
    grassFenceBottom,
    grassFenceCorner,
    stoneFenceWall,
    stoneFenceTop,
    stoneFenceBottom,
    stoneFenceCorner,
  }

  internal int id;
  internal bool isStationary = false;
  /// <summary>
  /// Default 30 ends in 0; the last digit is what DispatchRotateEvent toggles.
  /// </summary>
  internal int variation = 30;
  internal Type type;
  private IntVector2 _size = new IntVector2();
  internal Thrift.BuildingData buildingData;

  public string typeString { get; set; }

  /// <summary>
  /// Enum.Parse is case-sensitive here and throws on a name that matches no member.
  /// </summary>
  public static Type GetType(string name) { return (Type)Enum.Parse(typeof(Type), name); }

  public static Type[] GetAllTypes() { return (Type[])Enum.GetValues(typeof(Type)); }

  /// <summary>
  /// The int cast is not range-checked, so an unknown number becomes an unnamed Type value whose
  /// ToString is the digits.
  /// </summary>
  public virtual void Init(Thrift.BuildingData buildingData)
  {
    this.buildingData = buildingData;

    id = buildingData.Id;
    type = (Type)buildingData.Type;
    name = typeString = type.ToString();
    variation = buildingData.Variant;
  }

  public virtual bool Select(bool holdSelect = false)
  {
    return false;
  }

  /// <summary>
  /// Deselecting is the point where a changed variation is sent to the server.
  /// </summary>
  public virtual bool DeSelect()
  {
    DispatchVariantChange();
    return false;
  }

  public virtual bool CanStationarySelect() { return false; }

  // checks if this map element is locked due to training or not
  public bool IsLockedForTraining()
  {
    var focusListener = GetComponent<TrainingFocusListener>();
    var arrowExists = focusListener != null && focusListener.arrowExists;
    // Training locks the element unless this element carries a focus listener that currently shows
    // an arrow.
    return (!arrowExists && _trainingManager.locked);
  }

  public IntVector2 size
  {
    get
    {
      // The none type and the worker range 1001 up to falcon (1100) always occupy one tile,
      // skipping the script lookup.
      if (type == Type.none ||
          (type >= Type.farmer && type < Type.falcon))
        return new IntVector2(1, 1);

      // Zero marks an axis not yet read; if the script itself yields 0, the lookup repeats on
      // every access.
      if (_size.x == 0)
        _size.x = ScriptEngine.instance
                      .GetVariable("@tileX",
                                   new ExecutionContext(typeString))
                      .AsInt;

      if (_size.z == 0)
        _size.z = ScriptEngine.instance
                      .GetVariable("@tileY",
                                   new ExecutionContext(typeString))
                      .AsInt;

      return _size;
    }
  }

  public virtual void DispatchMoveEvent(
      BuildingEvent.MoveEventArgs moveArgs)
  {
    if (Move != null) Move(this, moveArgs);
  }

  public void DispatchRotateEvent()
  {
    // Toggles the last digit between 0 and 1 and keeps the tens: 30 becomes 31, 31 becomes 30, and
    // 35 becomes 30.
    var isSouthWest = (variation % 10 == 0) ? 1 : 0;
    variation = (int)Math.Floor(variation / 10.0) * 10 + isSouthWest;
    // Only raises the local event; the server learns of the rotation later through
    // DispatchVariantChange.
    VariationChangeEventFire();
  }

  public void DispatchVariantChange()
  {
    // Comparing with buildingData.Variant and then storing the new value means each change is sent
    // once, however often this is called.
    if (variation != buildingData.Variant)
    {
      var bundle = new Dictionary<string, string>();
      bundle.Add("buildingId", id.ToString());
      bundle.Add("variation", variation.ToString());
      _networkManager.AddEvent("OnUpdateVariation", bundle);
      buildingData.Variant = variation;
    }
  }

  internal void VariationChangeEventFire()
  {
    if (VariationChange != null)
      VariationChange(this,
                      new BuildingEvent.VariationChangeEventArgs(variation));
  }

  BuildingsRules _assetRules;
  public BuildingsRules assetRules
  {
    get
    {
      // Cached for the type seen at first access; a null result is looked up again next time.
      if (_assetRules == null)
        _assetRules = _appController.assetsData.GetBuilding(type);
      return _assetRules;
    }
  }

  public void DispatchSelectEvent(bool selected, bool isStationary)
  {
    // Only selections are logged to analytics, keyed by the type name.
    if (selected) Analytics.Flurry.Instance.LogEvent(typeString);
    if (_Selected != null)
      _Selected(this,
                new BuildingEvent.SelectEventArgs(selected, isStationary));
  }

  public static bool IsRoadBlock(TileData tile)
  {
    // A tile counts only when it holds an element of one of the block types listed below.
    return tile != null && tile.mapElement != null &&
           IsRoadBlock(tile.mapElement.type);
  }

  public static bool IsRoadBlock(MapElement.Type type)
  {
    return type == Type.fixedBlock || type == Type.dirtBlock ||
           type == Type.calcareousBlock || type == Type.brickyBlock ||
           type == Type.marbleBlock || type == Type.gravelBlock ||
           type == Type.brickyBlock2 || type == Type.kashiBlock;
  }

  internal MapElement placedOnElement;
}
