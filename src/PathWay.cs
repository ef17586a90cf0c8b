/*
 * Groups the doors of one path, so the game opens or closes them all with one call.
 */
using UnityEngine;

public class PathWay : MonoBehaviour
{
    public DoorWay[] gates;

	public void CloseGates()
	{
		foreach(DoorWay door in gates)
		{
			door.CloseDoor();
		}
	}

	public void OpenGates()
	{
		foreach(DoorWay door in gates)
		{
			door.OpenDoor();
		}
	}
}
