/*
 * Integer grid coordinate pair on x and z; Equals compares both fields, and ToString prints them
 * in parentheses.
 */
using System;

[Serializable]
public struct IntVector2
{
    public int x, z;
    public IntVector2(int x, int z)
    {
        this.x = x;
        this.z = z;
    }

    public bool Equals(IntVector2 point)
    {
        return point.x == x && point.z == z;
    }

    public override string ToString()
    {
        return "( " + x + " , " + z + " )";
    }
}
