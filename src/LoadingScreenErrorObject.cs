/*
 * The connection error message of the loading screen. LoadingScreen shows its object when a
 * download has had no connection for too long.
 */
using UnityEngine;

public class LoadingScreenErrorObject : MonoBehaviour
{
}
