/*
 * Delegate for callbacks that take one string parameter named outString and return nothing.
 */
using UnityEngine;

public delegate void WWWAuthEvent ( string outString );
