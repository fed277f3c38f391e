using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(RayCatcher))]
public class DoorLevelChange : MonoBehaviour
{
    public string TargetScene;
    private RayCatcher catcher;

    // Start is called once before the first execute of Update after the MonoBehaviour is created
    public void Start()
    {
        catcher = GetComponent<RayCatcher>();
    }

    // Update is called once per frame
    public void Update()
    {
        // Acts only while the player aims at this door and presses use.
        if (catcher.IsCatched && Sandman.Use)
        {
            Sandman.ConsumeUse();
            // TargetScene must name a scene that is included in the build settings.
            SceneManager.LoadScene(TargetScene);
        }
    }
}
