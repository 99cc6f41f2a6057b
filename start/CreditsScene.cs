using UnityEngine;

/// <summary>
/// Scene 10 (5 in the Rumble game): the credits text in both languages over the rock track, and the button back to the menu.
/// </summary>
public static class CreditsScene
{
	public static void Build()
	{
		GameObject root = new GameObject("Credits");
		EndTitles e = root.AddComponent<EndTitles>();
		e.rockScript = Wiring.Add<rock_120>(root, "rock_120");
		e.rockScript.med = true;
		e.textEng = Wiring.Label(root, "textEng").gameObject;
		e.textEng.GetComponent<UILabel>().text = "Thank you for playing, Void Walker.";
		e.textRu = Wiring.Label(root, "textRu").gameObject;
		e.textRu.GetComponent<UILabel>().text = "Спасибо за игру, Ходящий в пустоте.";
		Wiring.Add<UIButton>(root, "exitButton").gameObject.AddComponent<BoxCollider>();
		Wiring.Fill(root);
	}
}
