/*
 * Both tests load Menu and then call SceneManager.LoadScene themselves, so after the new scene's
 * first frame they can change it before the frames that follow. Empting the HUD's item images must
 * make the next frame throw. A box where the start's first door leads must keep that door
 * unresolved and shut, while door 1 still resolves.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static World;

// The rules and error paths the jobs rest on that the job tests do not take.
public class RuleTests
{
    [Fact]
    public void AnInventoryWithoutSlotsFailsAtStart() {
        Load("Menu");
        SceneManager.LoadScene("DreamWorld");
        Run(1);
        Sandman.Instance.GetComponent<HeadsUpDisplay>().ItemImages = new Image[0];
        Assert.Throws<InvalidOperationException>(() => Run(1));
    }

    [Fact]
    public void NoMazeSegmentIsPlacedWhereItWouldOverlapAnother() {
        Load("Menu");
        SceneManager.LoadScene("Maze");
        Run(1);
        new GameObject("Obstacle") { transform = { position = new Vector3(0, 2, 10) } }.AddComponent<BoxCollider>();
        Run(10);
        var start = SceneManager.GetActiveScene().GetRootGameObjects().Select(g => g.GetComponent<MazeSegment>()).First(s => s != null);
        Assert.False(start.Doors[0].IsResolved);
        Assert.True(start.Doors[0].Door.activeSelf);
        Assert.True(start.Doors[1].IsResolved);
    }
}
