/*
 * Shows a hint text while the RayCatcher has this object caught and hides it when dropped; if no
 * label is assigned, it uses the HUD's Hint label on the Sandman object.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(RayCatcher))]
public class HintInRange : MonoBehaviour
{
	public const string HiddenHint = "I have a bad feeling about this.";

	public TextMeshProUGUI Label;
	public string Hint;

	public void Start()
	{
		if (Label == null)
		{
			Label = Sandman.Instance.GetComponent<HeadsUpDisplay>().Hint;
		}
		var catcher = GetComponent<RayCatcher>();
		catcher.Catched += _ => Show();
		catcher.Dropped += _ => Hide();
	}

	public void Show()
	{
		Label.text = Hint;
		Label.gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		// The text is reset to HiddenHint before the label is hidden.
		Label.text = HiddenHint;
		Label.gameObject.SetActive(false);
	}
}
