/*
 * When OnHit runs, spawns BrokenRocksPrefab at this object's position and rotation, then destroys
 * the spawned copy after six seconds.
 */
using UnityEngine;

public class MiniFragileRocks : MonoBehaviour 
{

	public GameObject BrokenRocksPrefab;
	// Use this for initialization
	private void Start () 
    {
	}
	
	private void Update () 
    {

	}

    private void OnHit()
    {
        GameObject Rocks = Instantiate(BrokenRocksPrefab, transform.position, transform.rotation) as GameObject;
        Destroy(Rocks, 6.0f);
    }
}
