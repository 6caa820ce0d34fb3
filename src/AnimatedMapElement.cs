using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A creature crossing the map once (a bird, a school of fish): it takes one of the paths its
/// assets rules allow, moves along it at its speed with its animation playing, and is gone at the
/// end.
/// </summary>
public class AnimatedMapElement : NorletraObject
{
    public FixedSkeletonAnimation skeletonAnimation;

    public void Init(MapElement.Type type)
    {
        AnimatedMapElementsRules rules = _appController.assetsData.GetAnimatedElementsRule(type);
        name = type.ToString();

        string pathName = rules.possiblePaths[Random.Range(0, rules.possiblePaths.Length)];
        AnimatedMapElementsPath path = _appController.assetsData.GetAnimatedElementsPath(pathName);
        Vector3 origin = GetWorldPosition(path.startPosition);
        Vector3 destination = GetWorldPosition(path.endPosition);

        skeletonAnimation.skeletonDataAsset = ResourceManager.GetSkeleton(type.ToString(), ResourceManager.SkeletonType.world);
        skeletonAnimation.Initialize(true);
        skeletonAnimation.GetComponent<Renderer>().sortingLayerName = rules.sortingLayer;
        skeletonAnimation.SetAnimation("animation", rules.loop, 0);

        _transform.position = origin;
        List<Vector3> points = AnimatedMapElementsManager.CreatePath(origin, destination);
        iTween.MoveTo(gameObject, iTween.Hash(
            "path", points.ToArray(),
            "time", Vector3.Distance(origin, destination) / rules.speed,
            "easeType", iTween.EaseType.linear,
            "onComplete", "PathCompleted"));
    }

    /// <summary>
    /// The middle of the tile at the path point; a point may lie off the map.
    /// </summary>
    private Vector3 GetWorldPosition(IntVector2 point)
    {
        float tileSize = _tileManager2.tilesData.tileSize;
        return _tileManager2.GetCenterPosition(new Vector3(point.x * tileSize, 0f, point.z * tileSize), new IntVector2(1, 1));
    }

    private void PathCompleted()
    {
        Destroy(gameObject);
    }
}
