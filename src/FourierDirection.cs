/*
 * Names a transform direction whose underlying integer is a sign, +1 or -1.
 */
using UnityEngine;

public enum FourierDirection{Forward=+1, Backward=-1}
