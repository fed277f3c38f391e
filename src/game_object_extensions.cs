using UnityEngine;

public static class GameObjectExtensions
{
    /// <summary>
    /// Sets a layer on self and on the active descendants returned by GetComponentsInChildren.
    /// </summary>
    public static void SetLayer(this GameObject self, int layer)
    {
        self.layer = layer;
        foreach (var item in self.transform.GetComponentsInChildren<Transform>())
        {
            item.gameObject.layer = layer;
        }
    }
}
