/*
 * Delegate for callbacks that receive a Unity WWW object and return void.
 */
using UnityEngine;

public delegate void WWWEvent ( WWW inWWW);
