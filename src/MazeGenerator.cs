/*
 * Grows a maze of segment prefabs outward from a copy of Templates[0] as the player looks around,
 * and destroys segments that are both hidden and beyond GeneratorRadius. Update sorts live
 * segments into ones to grow and ones to drop. For each open, unresolved door on a segment to
 * grow, TryFitTemplate proposes a random template, door and pose and checks that the spot is free.
 * Update then spawns that template and links both doors through OtherSide, adding at most one
 * segment per frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MazeGenerator : MonoBehaviour {
    public MazeSegment[] Templates;
    public Camera PlayerCamera;
    public float GeneratorRadius = 25;
    /// <summary>
    /// Live segments; only those listed here are checked for growth or removal.
    /// </summary>
    private List<MazeSegment> maze = new List<MazeSegment>();
    private int mazeLayer;
    private int activeMazeLayer;

    public void Start() {
        var start = Instantiate(Templates[0]);
        start.Open();
        start.gameObject.name = $"MazeStart {start.transform.position}";
        maze.Add(start);
        
        mazeLayer = LayerMask.NameToLayer("Maze");
        activeMazeLayer = LayerMask.NameToLayer("ActiveMaze");
    }

    public void Update() {
        var toResolve = new List<MazeSegment>();
        var toUnresolve = new List<MazeSegment>();
        foreach (var segment in maze) {
            var distance = (PlayerCamera.transform.position - segment.transform.position).magnitude;
            var visible = segment.IsVisible();
            // Only visible-and-near segments grow and only hidden-and-far ones are dropped; a
            // segment that is visible but far, or hidden but near, is left alone.
            if (visible && distance <= GeneratorRadius) {
                toResolve.Add(segment);
            } else if (!visible && distance > GeneratorRadius) {
                toUnresolve.Add(segment);
            }
        }

        foreach (var s in toUnresolve) {
            maze.Remove(s);
            s.Unresolve();
        }
        
        var resolved = false;

        foreach (var segment in toResolve) {
            foreach (var door in segment.Doors.Where(d => d.IsOpen && !d.IsResolved).ToList()) {
                // After one segment has been added this frame, the remaining doors wait for a
                // later frame.
                if (resolved) return;

                // The segment sits on activeMazeLayer while fitting so the overlap test ignores
                // it, and it is set back to mazeLayer after the attempts.
                segment.gameObject.SetLayer(activeMazeLayer);
                // Up to three random picks; if all of them collide, the door stays unresolved and
                // is tried again on a later frame.
                for (var attempt = 0; attempt < 3; ++attempt) {
                    if (TryFitTemplate(segment, door, out var fitResult)) {
                        var (template, doorId, rotation, position) = fitResult;
                        
                        door.IsResolved = true;
                        door.Door.SetActive(false);

                        var newSegment = Instantiate(template);
                        newSegment.Open();
                        newSegment.transform.position = position;
                        newSegment.transform.rotation = rotation;
                        newSegment.gameObject.name = $"Maze {newSegment.transform.position}";
                        
                        var newDoor = newSegment.Doors[doorId];
                        newDoor.IsOpen = true;
                        newDoor.IsResolved = true;
                        newDoor.Door.SetActive(false);
                        newDoor.OtherSide = door;
                        door.OtherSide = newDoor;

                        maze.Add(newSegment);
                        
                        resolved = true;
                        break;
                    }
                }
                segment.gameObject.SetLayer(mazeLayer);
            }
        }
    }

    private bool TryFitTemplate(MazeSegment segment, MazeDoor door, out (MazeSegment, int, Quaternion, Vector3) result) {
        var template = Templates[Random.Range(0, Templates.Length)];
        var doorId = Random.Range(0, template.Doors.Length);
        var newDoor = template.Doors[doorId];
        
        // Turns the new door to face the existing one: with door.Angle 90 and newDoor.Angle 0, the
        // template is yawed 270 degrees relative to the segment.
        var rotation = segment.transform.rotation * Quaternion.AngleAxis(180 + door.Angle - newDoor.Angle, Vector3.up);
        // Subtracting the rotated anchor offset puts both anchors on one point: an old anchor at
        // (10,0,0), an offset of (0,0,2) and no rotation give (10,0,-2).
        var position = door.Anchor.transform.position - rotation * newDoor.Anchor.transform.localPosition;
        var halfSize = template.Size / 2;
        
        segment.gameObject.SetLayer(activeMazeLayer);
        result = (template, doorId, rotation, position);
        // CheckBox takes half extents, and the mask leaves out activeMazeLayer so the segment
        // being extended is not counted as an overlap; triggers do count.
        return !Physics.CheckBox(position, halfSize, rotation, ~(1 << activeMazeLayer), QueryTriggerInteraction.Collide);
    }
}
