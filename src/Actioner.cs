/*
 * Exposes two assignable parameterless callbacks, one for up and one for down actions.
 */
using UnityEngine;
using System;

public class Actioner : MonoBehaviour {
	public Action actionUp;
	public Action actionDown;
}
