/*
 * Selects when an automatic apply step runs: on Start, on Awake, or never.
 */
using UnityEngine;

public enum AutoApplySchedule
{
  OnStart,
  OnAwake,
  Never
}
