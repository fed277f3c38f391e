/*
 * Asset type that holds an item's name, description and inventory sprite.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New item", menuName = "Item")]
public class ItemDescription : ScriptableObject
{
    public string Name;
    public string Description;
    public Sprite UIImage;
}
