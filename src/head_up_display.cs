using TMPro;
using UnityEngine;

public class HeadsUpDisplay : MonoBehaviour
{
	// The HUD is the same for all worlds and levels --> drag and drop in the editor
	public TextMeshProUGUI Hint;
	
	public TextMeshProUGUI ItemName;
	public TextMeshProUGUI ItemDescription;
	public GameObject ItemPanel;
	/// <summary>
	/// Inventory slots; Inventory uses their count as its capacity and needs at least one.
	/// </summary>
	public UnityEngine.UI.Image[] ItemImages;

	public GameObject PauseMenuPanel;
}
