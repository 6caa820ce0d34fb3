/*
 * Static, name-keyed caches in front of Unity's Resources.Load for texts, prefabs, Spine
 * skeletons, audio clips and sprite atlases. Each getter builds a folder path from a fixed root
 * plus an enum subfolder, loads once and then serves the cached object. Cache keys hold the name
 * but not the subfolder type, so the first type used for a name wins. Failed text, prefab and
 * skeleton loads stay cached as null, while failed audio and sprite-sheet loads are removed so
 * later calls retry. Poolable prefab instances are shared per name until the game restarts.
 */
using System.Collections.Generic;
using NCalc;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ResourceManager
{
    #region Enums
    /// <summary>
    /// Enum member names here and below are used verbatim as Resources subfolder names, so renaming
    /// a member changes the load path.
    /// </summary>
    public enum AudioType
    {
        mapElements,
        characters,
        others
    }

    public enum SkeletonType
    {
        world,
        overlay,
        map
    }

    public enum AtlasName
    {
        map,
        gui
    }
    public enum PrefabType
    {
        others,
        screens,
        popups,
        buildings,
        progressbars,
        floatings,
        toasts,
        tooltips
    }
    #endregion
    #region TextAsset
    /// <summary>
    /// A missing text is cached as null, so its error is logged only on the first request and later
    /// calls just return null.
    /// </summary>
    private static Dictionary<string, TextAsset> _textAssets = new Dictionary<string, TextAsset>();

    public static TextAsset GetTextAsset(string name)
    {
        if (!_textAssets.ContainsKey(name))
        {
            _textAssets.Add(name, Resources.Load("Texts/" + name, typeof(UnityEngine.TextAsset)) as TextAsset);
            if (_textAssets[name] == null)
            {
                Debug.LogError("Texts/" + name + " not found.");
            }
        }
        return _textAssets[name];
    }
    #endregion

    #region Prefab
    private static Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
    private static Dictionary<string, GameObject> _instantiatedPrefabs = new Dictionary<string, GameObject>();

    /// <summary>
    /// The cache key ignores type: after GetPrefab("x", PrefabType.screens), a call with
    /// PrefabType.popups still returns the screens prefab.
    /// </summary>
    public static GameObject GetPrefab(string name, PrefabType type = PrefabType.others)
    {
        if (!_prefabs.ContainsKey(name))
        {
            _prefabs.Add(name, Resources.Load<GameObject>("Prefabs/" + type.ToString() + "/" + name));
            if (_prefabs[name] == null)
            {
                Debug.LogError("Prefabs/" + type + "/" + name + " not found.");
            }
        }
        return _prefabs[name];
    }

    /// <summary>
    /// With poolable true, every call for a name returns the same instance. Otherwise each call
    /// creates a new copy. The restart handler is hooked only while the pool is empty and a
    /// GameManager exists.
    /// </summary>
    public static GameObject InstantiatePrefab(string name, PrefabType type = PrefabType.others, bool poolable = false)
    {
        if (_instantiatedPrefabs.Count == 0 && GameManager.instance != null)
        {
            // when game restarted, clear all instantiated objects. Otherwise, it returns instantiated objects that are destroyable.
            GameManager.instance.OnGameRestarted += GameManager_OnGameRestartedHandler;
        }
        if (poolable)
        {
            if (!_instantiatedPrefabs.ContainsKey(name))
            {
                _instantiatedPrefabs.Add(name, GameObject.Instantiate<GameObject>(GetPrefab(name, type)));
            }
            return _instantiatedPrefabs[name];
        }
        else
        {
            return GameObject.Instantiate<GameObject>(GetPrefab(name, type));
        }
    }

    /// <summary>
    /// Only the pool's references are dropped; the instances themselves are not destroyed here.
    /// Unhooking lets the next pooled use subscribe again.
    /// </summary>
    private static void GameManager_OnGameRestartedHandler()
    {
        _instantiatedPrefabs.Clear();
        GameManager.instance.OnGameRestarted -= GameManager_OnGameRestartedHandler;
    }
    #endregion
    #region Skeletons
    private static Dictionary<string, SkeletonDataAsset> _skeletons = new Dictionary<string, SkeletonDataAsset>();

    public static SkeletonDataAsset GetSkeleton(string name, SkeletonType type = SkeletonType.world, bool isOutline = false)
    {
        // For example, "hero" with isOutline true becomes "hero_SkeletonData_white", loaded from
        // Skeletons/world/hero_SkeletonData_white by default.
        name = name + "_SkeletonData" + (isOutline ? "_white" : string.Empty);
        if (!_skeletons.ContainsKey(name))
        {
            _skeletons.Add(name, Resources.Load<SkeletonDataAsset>("Skeletons/" + type + "/" + name));
            if (_skeletons[name] == null)
            {
                Debug.LogError("Skeletons/" + type + "/" + name + " not found.");
            }
        }
        return _skeletons[name];
    }
    #endregion

    #region Audios
    private static Dictionary<string, AudioClip> _audios = new Dictionary<string, AudioClip>();

    public static AudioClip GetAudio(string name, AudioType type = AudioType.others)
    {
        if (!_audios.ContainsKey(name))
        {
            _audios.Add(name, Resources.Load<AudioClip>("Sounds/" + type + "/" + name));
        }
        // Removing the null entry makes every later call retry the load and log again.
        if (_audios[name] == null)
        {
            Debug.LogError("Sounds/" + type + "/" + name + " not found.");
            _audios.Remove(name);
            return null;
        }
        else
        {
            return _audios[name];
        }
    }
    #endregion

    #region Sprite
    private static Dictionary<AtlasName, Sprite[]> _spriteSheets = new Dictionary<AtlasName, Sprite[]>();

    public static Sprite[] GetSpritesSheet(AtlasName atlasName = AtlasName.gui)
    {
        if (!_spriteSheets.ContainsKey(atlasName))
        {
            _spriteSheets.Add(atlasName, Resources.LoadAll<Sprite>("Images/" + atlasName));
        }
        // As with audio, a null sheet is dropped from the cache so the folder is reloaded on the
        // next request.
        if (_spriteSheets[atlasName] == null)
        {
            Debug.LogError("Images/" + atlasName + " not found.");
            _spriteSheets.Remove(atlasName);
            return null;
        }
        else
        {
            return _spriteSheets[atlasName];
        }
    }

    public static Sprite GetSprite(string name, AtlasName atlasName = AtlasName.gui)
    {
        // The formula is evaluated on every call. When it is true, five names are remapped, e.g.
        // "money" becomes "new-coin", before the lookup.
        if (ScriptEngine.instance.EvaluateFormula("is_new_shop_enabled").AsBool)
        {
            if (name.Equals("gem"))
            {
                name = "new-gem";
            }
            if (name.Equals("money"))
            {
                name = "new-coin";
            }
            if (name.Equals("bundle"))
            {
                name = "exchange-bundle-new";
            }
            if (name.Equals("gold-0"))
            {
                name = "gold-0-new";
            }
            if (name.Equals("gold-1"))
            {
                name = "gold-1-new";
            }
        }
        // Linear scan over the whole atlas, where the first sprite with an exactly equal name
        // wins. No match logs a warning and returns null.
        Sprite[] spritesSheet = GetSpritesSheet(atlasName);
        foreach (Sprite sprite in spritesSheet)
        {
            if (sprite.name == name)
            {
                return sprite;
            }
        }
        Debug.LogWarning("Sprite " + name + " Does not exist in Images/" + atlasName + ".");
        return null;
    }
    #endregion
}
