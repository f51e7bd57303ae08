/*
 * Delegate type for callbacks that take one string and return nothing.
 */
using UnityEngine;

public delegate void StringEvent ( string inString );
