/*
 * Picks a map position for a new element of a given footprint and type, and finds road tiles for
 * placement. GetProperPosition first gathers every available footprint anchored at each tile, then
 * scores each by how many same-type elements touch its corners, times closeness to a preferred
 * world point, and falls back to the nearest footprint when nothing scores above zero. The road
 * helpers filter road tiles by neighbouring element types and by whether anything is placed on the
 * elements under a footprint. All lookups go through the shared _tileManager2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class ProperPositionFactory : NorletraObject {
    public ProperPositionFactory() {
    }

    /// <summary>
    /// The returned position is the x and z of the first tile in the winning group. That tile is
    /// whatever tile _tileManager2.GetTiles puts first.
    /// </summary>
    internal IntVector2 GetProperPosition(IntVector2 size, MapElement.Type type, Vector3 prefredPoint) {
        List<List<TileData>> candidatesTiles = FindFreeTiles(size);
        List<TileData> bestTiles = FindBestTiles(type, candidatesTiles, prefredPoint);
        return new IntVector2(bestTiles[0].x, bestTiles[0].z);
    }

    /// <summary>
    /// Tries every map tile as an anchor for a footprint of the given size. It keeps only the
    /// groups that AreTilesAvailable accepts, so the result can be empty.
    /// </summary>
    private List<List<TileData>> FindFreeTiles(IntVector2 size) {
        List<List<TileData>> candidatesTiles = new List<List<TileData>>();
        for (int i = 0; i < _tileManager2.tiles.Length; i++) {
            List<TileData> potentiallyFreeTiles = _tileManager2.GetTiles(_tileManager2.tiles[i], size);
            if (_tileManager2.AreTilesAvailable(potentiallyFreeTiles, false)) {
                candidatesTiles.Add(potentiallyFreeTiles);
            }
        }

        return candidatesTiles;
    }

    private List<TileData> FindBestTiles(MapElement.Type type, List<List<TileData>> candidatesTiles, Vector3 cameraPoint) {
        // Starting at zero means only strictly positive scores can win. If every footprint scores
        // zero or less, bestTiles stays null and the closest-footprint fallback is used.
        float topScore = 0;
        TileData tile = _tileManager2.GetTile(cameraPoint);
        List<TileData> bestTiles = null;
        foreach (var toCheckTiles in candidatesTiles) {
            // Distance is measured from the tile at index Count/2, for example index 4 of a 9-tile
            // group, to the tile under the preferred point.
            float tileCenterDistance = NormalizedDistance(toCheckTiles[toCheckTiles.Count / 2].GetDistance(tile));
            // Road blocks weight closeness three times as much. A normalized distance of 0.75
            // becomes 2.25.
            if (IsRoadBlock(type))
                tileCenterDistance *= 3;

            // Example: a similarity of 4 at normalized distance 0.5 scores 2. A footprint more
            // than 20 units away scores 0 whatever its neighbours are.
            float totalScore = CalculateSimilarityScore(toCheckTiles, type) * tileCenterDistance;
            if (totalScore > topScore) {
                topScore = totalScore;
                bestTiles = toCheckTiles;
            }
        }

        if (bestTiles != null)
            return bestTiles;

        // Reached when no footprint scored above zero, including when the candidate list is empty.
        return FindClosestTo(candidatesTiles, tile);
    }

    /// <summary>
    /// Maps a distance linearly onto 1 down to 0 over 20 units. A distance of 5 gives 1 - 5/20 =
    /// 0.75, and anything past 20 gives 0.
    /// </summary>
    private float NormalizedDistance(float distance) {
        float maxAcceptableDistance = 20;
        if (distance > maxAcceptableDistance)
            return 0;
        return 1 - (distance / maxAcceptableDistance);
    }

    /// <summary>
    /// Expects at least one group. The winner is the group holding the single tile nearest the
    /// target, not the group with the nearest average. Ties keep the earlier group.
    /// </summary>
    private List<TileData> FindClosestTo(List<List<TileData>> candidatesTiles, TileData distanceToTile) {
        List<TileData> closestTiles = candidatesTiles[0];
        float closestDistance = closestTiles[0].GetDistance(distanceToTile);
        foreach (var tiles in candidatesTiles) {
            foreach (var tile in tiles) {
                float tileDistance = tile.GetDistance(distanceToTile);
                if (tileDistance < closestDistance) {
                    closestDistance = tileDistance;
                    closestTiles = tiles;
                }
            }
        }

        return closestTiles;
    }

    /// <summary>
    /// Looks at the 12 tiles just outside the footprint's bounding box: at each of the four
    /// corners, the two edge neighbours and the diagonal one. Each same-type match adds 1, so the
    /// maximum is 12.
    /// </summary>
    private int CalculateSimilarityScore(List<TileData> toCheckTiles, MapElement.Type type) {
        int maxX = FindMaxX(toCheckTiles);
        int maxZ = FindMaxZ(toCheckTiles);
        int minX = FindMinX(toCheckTiles);
        int minZ = FindMinZ(toCheckTiles);

        int score = 0;

        if (HasType(type, _tileManager2.GetTile(minX, maxZ + 1)))
            score++;
        if (HasType(type, _tileManager2.GetTile(minX - 1, maxZ)))
            score++;
        // Diagonal corner matches add for most types but subtract for road blocks. A road
        // footprint therefore scores at most 8, and diagonal-only contact can make its score
        // negative.
        if (HasType(type, _tileManager2.GetTile(minX - 1, maxZ + 1)))
            if (!IsRoadBlock(type)) {
                score++;
            } else {
                score--;
            }

        if (HasType(type, _tileManager2.GetTile(minX, minZ - 1)))
            score++;
        if (HasType(type, _tileManager2.GetTile(minX - 1, minZ)))
            score++;
        if (HasType(type, _tileManager2.GetTile(minX - 1, minZ - 1)))
            if (!IsRoadBlock(type)) {
                score++;
            } else {
                score--;
            }

        if (HasType(type, _tileManager2.GetTile(maxX + 1, maxZ)))
            score++;
        if (HasType(type, _tileManager2.GetTile(maxX, maxZ + 1)))
            score++;
        if (HasType(type, _tileManager2.GetTile(maxX + 1, maxZ + 1)))
            if (!IsRoadBlock(type)) {
                score++;
            } else {
                score--;
            }

        if (HasType(type, _tileManager2.GetTile(maxX + 1, minZ)))
            score++;
        if (HasType(type, _tileManager2.GetTile(maxX, minZ - 1)))
            score++;
        if (HasType(type, _tileManager2.GetTile(maxX + 1, minZ - 1)))
            if (!IsRoadBlock(type)) {
                score++;
            } else {
                score--;
            }

        return score;
    }

    /// <summary>
    /// A null tile, or a tile with no element, never matches.
    /// </summary>
    private bool HasType(MapElement.Type type, TileData tile) {
        if (tile != null && tile.mapElement != null && tile.mapElement.type == type)
            return true;
        return false;
    }

    /// <summary>
    /// Each of the four bound finders seeds from the first tile, so each needs a non-empty list.
    /// </summary>
    private int FindMinZ(List<TileData> toCheckTiles) {
        int minZ = toCheckTiles[0].z;
        foreach (var toCheckTile in toCheckTiles) {
            if (toCheckTile.z < minZ)
                minZ = toCheckTile.z;
        }

        return minZ;
    }


    private int FindMaxZ(List<TileData> toCheckTiles) {
        int maxZ = toCheckTiles[0].z;
        foreach (var toCheckTile in toCheckTiles) {
            if (toCheckTile.z > maxZ)
                maxZ = toCheckTile.z;
        }

        return maxZ;
    }

    private int FindMinX(List<TileData> toCheckTiles) {
        int minX = toCheckTiles[0].x;
        foreach (var toCheckTile in toCheckTiles) {
            if (toCheckTile.x < minX)
                minX = toCheckTile.x;
        }

        return minX;
    }

    private int FindMaxX(List<TileData> toCheckTiles) {
        int maxX = toCheckTiles[0].x;
        foreach (var toCheckTile in toCheckTiles) {
            if (toCheckTile.x > maxX)
                maxX = toCheckTile.x;
        }

        return maxX;
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so any index in the list can be
    /// picked.
    /// </summary>
    public TileData GetRandomRoadTile() {
        var tiles = GetRoadTilesAround();
        return tiles[UnityEngine.Random.Range(0, tiles.Count)];
    }

    /// <summary>
    /// Keeps road tiles that pass the aroundType test in HasTypeUp and have no town hall at (x-1,
    /// z-1). With the default none, only the town-hall condition filters.
    /// </summary>
    public List<TileData> GetRoadTilesAround(
        MapElement.Type aroundType = MapElement.Type.none) {
        List<TileData> roadTiles = new List<TileData>();
        foreach (var tile in _tileManager2.tiles) {
            if (IsRoadBlock(tile))
                if (HasTypeUp(tile, aroundType) && HasTypeDown(tile, MapElement.Type.townHall)) {
                    roadTiles.Add(tile);
                }
        }

        return roadTiles;
    }


    public bool IsRoadBlock(TileData tile) {
        return MapElement.IsRoadBlock(tile);
    }

    public bool IsRoadBlock(MapElement.Type type) {
        return MapElement.IsRoadBlock(type);
    }

    /// <summary>
    /// True when aroundType is at (x-1, z). It is also true when aroundType is at (x+1, z+1) and
    /// absent from (x-1, z-1), (x, z-1), (x, z+1) and (x+1, z).
    /// </summary>
    bool HasTypeUp(TileData t, MapElement.Type aroundType) {
        if (aroundType == MapElement.Type.none)
            return true;
        return HasType(aroundType, _tileManager2.GetTile(t.x - 1, t.z))
               || (HasType(aroundType, _tileManager2.GetTile(t.x + 1, t.z + 1))
                   && !(HasType(aroundType, _tileManager2.GetTile(t.x - 1, t.z - 1))
                        || HasType(aroundType, _tileManager2.GetTile(t.x, t.z - 1))
                        || HasType(aroundType, _tileManager2.GetTile(t.x, t.z + 1))
                        || HasType(aroundType, _tileManager2.GetTile(t.x + 1, t.z))));
    }

    /// <summary>
    /// Despite its name, this returns true when the diagonal tile (x-1, z-1) does not hold the
    /// type.
    /// </summary>
    bool HasTypeDown(TileData t, MapElement.Type aroundType) {
        if (aroundType == MapElement.Type.none)
            return true;
        return !HasType(aroundType, _tileManager2.GetTile(t.x - 1, t.z - 1));
    }

    bool HasTypeLeft(TileData t, MapElement.Type aroundType) {
        if (aroundType == MapElement.Type.none)
            return true;
        return HasType(aroundType, _tileManager2.GetTile(t.x - 1, t.z));
    }

    bool HasTypeRight(TileData t, MapElement.Type aroundType) {
        if (aroundType == MapElement.Type.none)
            return true;
        return HasType(aroundType, _tileManager2.GetTile(t.x + 1, t.z));
    }

    /// <summary>
    /// Returns the first road tile, in GetRoadTilesAround order, whose footprint contains no
    /// element with something placed on it, or null if none qualifies.
    /// </summary>
    internal TileData GetRoadTileWithoutPlacedOnElement(IntVector2 size,
        MapElement.Type placedAroundType = MapElement.Type.none) {
        List<TileData> roadTiles = GetRoadTilesAround(aroundType: placedAroundType);
        var random = new System.Random();
        foreach (var roadTile in roadTiles) {
            // System.Random.Next(a, a) returns a, so the footprint is exactly size.x by size.z.
            List<TileData> aroundTiles = _tileManager2.GetTiles(roadTile,
                new IntVector2(random.Next(size.x, size.x), random.Next(size.z, size.z)));

            if (HasNoPlacedOnMapElement(aroundTiles))
                return roadTile;
        }

        return null;
    }

    /// <summary>
    /// Null tiles and tiles without an element are ignored rather than treated as occupied.
    /// </summary>
    bool HasNoPlacedOnMapElement(List<TileData> aroundTiles) {
        foreach (var aroundTile in aroundTiles) {
            if (aroundTile != null && aroundTile.mapElement != null && aroundTile.mapElement.placedOnElement != null)
                return false;
        }

        return true;
    }
}
