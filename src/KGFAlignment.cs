/*
 * Vertical and horizontal placement choices, each with a shared Middle value.
 */
using UnityEngine;

public enum KGFAlignmentVertical
{
  Top, Middle, Bottom
}

public enum KGFAlignmentHorizontal
{
  Left, Middle, Right
}
