/*
 * Base class for gameplay components; each lists the gameplay types it serves and must implement
 * Init.
 */
using UnityEngine;

public abstract class Gameplay : MonoBehaviour
{
    public GameplaysManager.GameplayTypes[] gameplayTypes;

    public abstract void Init();
}
