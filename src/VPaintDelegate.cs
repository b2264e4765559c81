/*
 * A colour modifier that gets a colour and a distance and returns the adjusted colour.
 */
using UnityEngine;


public delegate Color VPaintObjectPositionalModifier(Color color, float distance);
