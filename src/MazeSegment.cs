/*
 * Holds one maze piece's doors and its footprint Size, and sets all the door open flags at once.
 * IsVisible is true when any door object's renderer is seen by a camera, and Unresolve calls
 * Unresolve on every linked OtherSide door before destroying this piece.
 */
using System.Linq;
using UnityEngine;

public class MazeSegment : MonoBehaviour {
    public MazeDoor[] Doors;
    public Vector3 Size;

    public void Randomize() {
        foreach (var door in Doors) {
            door.IsOpen = Random.value < 0.5;
        }
    }

    public void Open() {
        foreach (var door in Doors) {
            door.IsOpen = true;
        }
    }

    public void Close() {
        foreach (var door in Doors) {
            door.IsOpen = false;
        }
    }

    public bool IsVisible() {
        return Doors.Any(d => d.Door.GetComponent<Renderer>().isVisible);
    }
    
    public void Unresolve() {
        foreach (var door in Doors) {
            if (door.OtherSide != null) door.OtherSide.Unresolve();
        }
        Destroy(gameObject);
    }
}
