/* Stand-in for the game's wrapper around the system's local notifications: there is no notification
 * service here, so the component schedules nothing. */
using UnityEngine;

public class BeastQuest_LocalNotificationsManager : MonoBehaviour
{
}
