using System;
using UnityEngine;

/// <summary>
/// The new world position of a moved tooltip trigger.
/// </summary>
public class PositionChangedEventArgs : EventArgs
{
    public Vector3 position;

    public PositionChangedEventArgs(Vector3 position)
    {
        this.position = position;
    }
}
