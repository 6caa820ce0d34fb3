/*
 * Holds a spawn point's end transform, patrol direction and a busy flag for other code to set.
 */
using UnityEngine;

public class SpawnHelper : MonoBehaviour
{
	public enum PatrolType
	{
		forward,
		backward,
		left,
		right
	}

	public Transform endPoint;

	public PatrolType patrolType;

	private bool _isBusy;

	public bool isBusy
	{
		get
		{
			return _isBusy;
		}
		set
		{
			_isBusy = value;
		}
	}
}
