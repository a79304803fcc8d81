/*
 * Shows the assigned button while an object named "Player" is inside this trigger and hides it on
 * exit. The public methods teleport the Player to fixed spots, entering at y -100 and exiting at y
 * 1.
 */
using UnityEngine;

public class EntranceScript : MonoBehaviour
{
    public GameObject button;
    public GameObject Player;

    private void OnTriggerEnter(Collider other)
    {
        // Matches by exact name, so a spawned clone named "Player(Clone)" is ignored.
        if (other.gameObject.name == "Player")
        {
            button.SetActive(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name == "Player")
        {
            button.SetActive(false);
        }
    }

    /// <summary>
    /// These are absolute world-space coordinates.
    /// </summary>
    public void EnterSchool_1()
    {
        Player.transform.position = new Vector3(-8, -100, 14);
    }
    public void EnterSchool_2()
    {
        Player.transform.position = new Vector3(8, -100, 14);
    }

    public void ExitSchool_1()
    {
        Player.transform.position = new Vector3(-11, 1, 14);
    }

    public void ExitSchool_2()
    {
        Player.transform.position = new Vector3(-43, 1, 13);
    }
}
