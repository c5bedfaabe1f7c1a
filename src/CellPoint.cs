/*
 * Integer grid coordinate with value equality on both axes, plus conversion to a row-major flat
 * index for a given grid width.
 */
using UnityEngine;

public struct CellPoint
{
    public int x;
    public int y;

    public CellPoint(int _x, int _y)
    {
        x = _x;
        y = _y;
    }

    public int ToIndex(int widthIndex)
    {
        return CellPosToIndex(x, y, widthIndex);
    }

    static int CellPosToIndex(int cellX, int cellY, int widthIndex)
    {
        // Row-major layout: x 3, y 2 and width 10 give 3 + 2 * 10 = 23.
        return cellX + (cellY * widthIndex);
    }

    public override bool Equals(object obj)
    {
        // Any object that is not a boxed CellPoint, including null, compares unequal.
        if (!(obj is CellPoint))
            return false;

        CellPoint rhs = (CellPoint)obj;

        return this == rhs;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public static bool operator ==(CellPoint lhs, CellPoint rhs)
    {
        return lhs.x == rhs.x && lhs.y == rhs.y;
    }

    public static bool operator !=(CellPoint lhs, CellPoint rhs)
    {
        return !(lhs == rhs);
    }
}
