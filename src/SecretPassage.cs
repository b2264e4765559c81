/*
 * Fades a passage's mesh while the player is inside its trigger. Entering turns the MeshCollider
 * off and starts a distance-based alpha fade each frame. Leaving turns the collider back on and
 * restores the original color. Only colliders whose object name contains "Player" count.
 */
using UnityEngine;

public class SecretPassage : MonoBehaviour 
{
	Color DefaultColor;
    bool inside;

    float alphaDist;

    void Start()
    {
        DefaultColor = GetComponent<MeshRenderer>().material.color;
    }

    void OnTriggerEnter(Collider kCollider)
    {
        if (!kCollider.gameObject.name.Contains("Player"))
            return;

        inside = true;

        GetComponent<MeshCollider>().enabled = false;
    }

    void OnTriggerExit(Collider kCollider)
    {
        if (!kCollider.gameObject.name.Contains("Player"))
            return;

        inside = false;

         GetComponent<MeshCollider>().enabled = true;
        GetComponent<MeshRenderer>().sharedMaterial.color = DefaultColor;
    }

    void Update()
    {
        if (!inside)
            return;

        // Alpha grows with distance from the center: 1.2 units gives 0.5 and 2.4 units gives 1.
        alphaDist = Vector3.Distance(WorldGame.Instance.Player.transform.position, transform.position )/2.4f;
        
        GetComponent<MeshRenderer>().sharedMaterial.color = new Color(DefaultColor.r, DefaultColor.g, DefaultColor.b, alphaDist);
    }
    
}
