using Thrift;

/// <summary>
/// A person on the map: a villager walking from road tile to road tile, or (CustomerCharacter) a
/// customer standing by for an order. Its mover walks it; its state follows the mover (walking on
/// the way, standing on arrival), becomes happy when served, and each change is raised through
/// CharStateChange.
/// </summary>
public class Character : MapElement
{
	public enum CharState
	{
		walking,
		standing,
		happy
	}

	public event BuildingEvent.CharStateEvent CharStateChange;

	protected CharacterMover mover;

	public CharState charState { get; private set; }

	/// <summary>
	/// Takes the character's kind and first state, gives it its mover and puts it among the map's
	/// elements.
	/// </summary>
	public void InitCharacter(BuildingData data, CharState state)
	{
		Init(data);
		charState = state;
		InitiMover();
		// A mover starts on being added, before it could be listened to: its state is taken now.
		Mover_ChangeArrivalStateHandler(mover, new BuildingEvent.CharacterArrivalArgs(mover.arrivingState));
		_sceneManager.mapElements.Add(this);
	}

	protected void SetState(CharState state)
	{
		if (charState == state)
		{
			return;
		}
		CharState oldState = charState;
		charState = state;
		if (CharStateChange != null)
		{
			CharStateChange(this, new BuildingEvent.CharStateArgs(state, oldState));
		}
	}

	protected virtual void InitiMover()
	{
		mover = gameObject.AddComponent<CharacterMover>();
		mover.ChangeArrivalState += Mover_ChangeArrivalStateHandler;
	}

	protected virtual void Mover_ChangeArrivalStateHandler(CharacterMover sender, BuildingEvent.CharacterArrivalArgs args)
	{
		if (args.state == CharacterMover.ArrivalState.arriving || args.state == CharacterMover.ArrivalState.leaving)
		{
			SetState(CharState.walking);
		}
		else if (args.state == CharacterMover.ArrivalState.arrived)
		{
			SetState(CharState.standing);
		}
	}

	private void OnDestroy()
	{
		if (_sceneManager != null)
		{
			_sceneManager.mapElements.Remove(this);
		}
	}
}
