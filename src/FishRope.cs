/*
 * Holds one inspector-assigned LineRenderer and has no behaviour of its own.
 */
using UnityEngine;

public class FishRope : MonoBehaviour {

    public LineRenderer Line;

}
