/* Stand-in for the publisher's web-portal API component (NorronorAPI), which is not here. It only
 * marks the object that carries NorronorAPIManager. */
using UnityEngine;

public class NorronorAPI : MonoBehaviour
{
}
