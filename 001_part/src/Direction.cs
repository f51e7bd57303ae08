/*
 * Four directions in the order South, East, North, West, valued 0 to 3.
 */
using UnityEngine;

public enum Direction
{
    South,
    East,
    North,
    West,
}
