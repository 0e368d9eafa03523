using UnityEngine;

/// <summary>
/// Reads a swipe from the pointer's press and release. The press position is kept when the button
/// goes down, so this must be asked on that frame too; the swipe is read on the release frame.
/// </summary>
public static class SwipeController
{
    // Shorter moves count as a tap, not a swipe.
    private const float minSwipeLength = 50f;
    private static Vector2 pressPos;

    private static readonly Vector2[] directions =
    {
        CardinalDirection.Up, CardinalDirection.Down, CardinalDirection.Right, CardinalDirection.Left,
        CardinalDirection.UpRight, CardinalDirection.UpLeft, CardinalDirection.DownRight, CardinalDirection.DownLeft
    };

    public static bool IsSwiping()
    {
        if (Input.GetMouseButtonDown(0))
        {
            pressPos = Input.mousePosition;
        }
        if (!Input.GetMouseButtonUp(0))
        {
            return false;
        }
        Vector2 move = (Vector2)Input.mousePosition - pressPos;
        return move.magnitude >= minSwipeLength;
    }

    public static bool IsSwipingUp()
    {
        return IsSwipingDirection(CardinalDirection.Up);
    }

    public static bool IsSwipingDown()
    {
        return IsSwipingDirection(CardinalDirection.Down);
    }

    public static bool IsSwipingLeft()
    {
        return IsSwipingDirection(CardinalDirection.Left);
    }

    public static bool IsSwipingRight()
    {
        return IsSwipingDirection(CardinalDirection.Right);
    }

    // A swipe goes the way of the nearest of the eight directions; the diagonals are normalized
    // before comparing, since CardinalDirection keeps them longer than 1.
    private static bool IsSwipingDirection(Vector2 direction)
    {
        if (!IsSwiping())
        {
            return false;
        }
        Vector2 move = (Vector2)Input.mousePosition - pressPos;
        move.Normalize();
        Vector2 nearest = directions[0];
        float best = -2f;
        foreach (Vector2 candidate in directions)
        {
            Vector2 unit = candidate;
            unit.Normalize();
            float dot = Vector2.Dot(move, unit);
            if (dot > best)
            {
                best = dot;
                nearest = candidate;
            }
        }
        return nearest == direction;
    }
}
