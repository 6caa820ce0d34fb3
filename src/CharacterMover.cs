/*
 * Moves a character between random road tiles. When loading ends, it picks two road tiles and
 * snaps to the end one. It then repeats a loop: wait 3 to 6 seconds, follow an iTween path to a
 * new random road tile, and arrive again. Update compares the position with the previous frame to
 * derive idle or walk plus a facing, and raises ChangeSituation only when either changes. SetState
 * raises ChangeArrivalState on every call.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterMover : LoadingStateHandler
{
	public enum Directions
	{
		front,
		right,
		back,
		left
	}

	public enum MoveState
	{
		idle,
		walk
	}

	public enum ArrivalState
	{
		none = -1,
		arriving,
		arrived,
		leaving,
		left
	}

	internal MoveState moveState;

	internal Directions direction = Directions.left;

	internal ArrivalState arrivingState = ArrivalState.none;

	protected TileData startTile;

	protected TileData endTile;

	protected Character character;

	protected List<Vector3> vectorPath;

	private Vector3 reservedPosition;

	protected Vector3 tileSize;

	public event BuildingEvent.CharacterMoverEvent ChangeSituation;

	public event BuildingEvent.CharacterArrivalEvent ChangeArrivalState;

	private void Start()
	{
		// Half a tile on x and z, added to each path point in CreatePath.
		tileSize = new Vector3((float)_tileManager2.tilesData.tileSize / 2f, 0f, (float)_tileManager2.tilesData.tileSize / 2f);
	}

	protected override System.Threading.Tasks.Task OnLoaderKilled()
	{
		InitStartAndEndTiles();
		character = GetComponent<Character>();
		InitPath();
		ArriveImidiatly();
        return System.Threading.Tasks.Task.CompletedTask;
    }

	protected void InitPath()
	{
		vectorPath = CreatePath(startTile, endTile);
		// CreatePath returns either an empty list or at least two points, so the position moves
		// only when a path exists.
		if (vectorPath.Count > 1)
		{
			_transform.position = vectorPath[0];
		}
	}

	private void InitStartAndEndTiles()
	{
		startTile = _tileManager2.GetRandomRoadTile();
		endTile = _tileManager2.GetRandomRoadTile();
	}

	/// <summary>
	/// Places the character at the end tile and runs OnArrived, which schedules the next walk. It
	/// then reports idle facing left.
	/// </summary>
	protected void ArriveImidiatly()
	{
		_transform.position = _tileManager2.GetCenterPosition(endTile.globalPosition, character.size);
		OnArrived();
		if (this.ChangeSituation != null)
		{
			this.ChangeSituation(this, new BuildingEvent.CharMoveArgs(MoveState.idle, Directions.left));
		}
	}

	private void Come()
	{
		SetState(ArrivalState.arriving);
		if (vectorPath.Count > 0)
		{
			// Duration scales with path length; 12 points with numLevels 5 give 12 * 5 / 10 = 6
			// seconds. onComplete calls OnArrived again, which closes the loop.
			iTween.MoveTo(base.gameObject, iTween.Hash("path", vectorPath.ToArray(), "time", (float)vectorPath.Count * (float)character.assetRules.numLevels / 10f, "easeType", iTween.EaseType.linear, "onComplete", "OnArrived"));
		}
		else
		{
			OnArrived();
		}
	}

	private void ResetPath()
	{
		TileData randomRoadTile = _tileManager2.GetRandomRoadTile();
		// The new path starts from the current end tile. Start and end advance only when a path
		// was found; otherwise the next Come gets an empty path and arrives in place.
		vectorPath = CreatePath(endTile, randomRoadTile);
		if (vectorPath.Count > 1)
		{
			startTile = endTile;
			endTile = randomRoadTile;
		}
	}

	private List<Vector3> CreatePath(TileData startTile, TileData endTile)
	{
		List<Vector3> path = new List<Vector3>();
		PathFinder pathFinder = new PathFinder();
		List<TileData> tiles = pathFinder.FindPath(startTile, endTile);
		if (tiles.Count < 2)
		{
			return path;
		}
		for (int i = 0; i < tiles.Count; i++)
		{
			path.Add(tiles[i].globalPosition - _tileManager2.mapOffset + tileSize);
		}
		return path;
	}

	protected virtual void OnArrived()
	{
		SetState(ArrivalState.arrived);
		ResetPath();
		Invoke("Come", Random.Range(3f, 6f));
	}

	protected void SetState(ArrivalState state)
	{
		arrivingState = state;
		if (this.ChangeArrivalState != null)
		{
			this.ChangeArrivalState(this, new BuildingEvent.CharacterArrivalArgs(state));
		}
	}

	private void Update()
	{
		if (!(_transform == null))
		{
			MoveState newMoveState = GetNewMoveState();
			Directions directions = GetDirection();
			// Overwritten after both comparisons, so this holds last frame's position with y
			// flattened to 0.
			reservedPosition.Set(_transform.position.x, 0f, _transform.position.z);
			if (!newMoveState.Equals(moveState) || !directions.Equals(direction))
			{
				moveState = newMoveState;
				direction = directions;
				if (this.ChangeSituation != null)
				{
					this.ChangeSituation(this, new BuildingEvent.CharMoveArgs(moveState, direction));
				}
			}
		}
	}

	private MoveState GetNewMoveState()
	{
		// Only x and z are compared; any measurable change counts as walking.
		if (Mathf.Approximately(_transform.position.x, reservedPosition.x) && Mathf.Approximately(_transform.position.z, reservedPosition.z))
		{
			return MoveState.idle;
		}
		return MoveState.walk;
	}

	private Directions GetDirection()
	{
		Directions result = direction;
		float deltaX = _transform.position.x - reservedPosition.x;
		float deltaZ = _transform.position.z - reservedPosition.z;
		// The larger axis of movement decides. Negative x faces right and positive x faces left;
		// negative z faces front and positive z faces back. Equal magnitudes, including no
		// movement, keep the previous direction.
		if (System.Math.Abs(deltaX) > System.Math.Abs(deltaZ))
		{
			if (deltaX != 0f)
			{
				result = ((deltaX < 0f) ? Directions.right : Directions.left);
			}
		}
		else if (System.Math.Abs(deltaX) < System.Math.Abs(deltaZ) && deltaZ != 0f)
		{
			result = ((!(deltaZ < 0f)) ? Directions.back : Directions.front);
		}
		return result;
	}
}
