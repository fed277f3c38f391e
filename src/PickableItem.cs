/*
 * Picks the item up when the player's ray rests on it and Use is pressed: the sound plays, Use is
 * consumed, Inventory receives the item and this object is destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(RayCatcher))]
public class PickableItem : MonoBehaviour
{
    public ItemDescription Item;
    public AudioSource audio;

    private RayCatcher rayCatcher;
    
    public void Start()
    {
        rayCatcher = GetComponent<RayCatcher>();
    }

    public void Update()
    {
        if (rayCatcher.IsCatched && Sandman.Use) {
            if (audio != null) {audio.Play();}
            Sandman.ConsumeUse();
            Sandman.Instance.GetComponent<Inventory>().PickUpItem(this);
            Destroy(gameObject);
        }
    }
}
