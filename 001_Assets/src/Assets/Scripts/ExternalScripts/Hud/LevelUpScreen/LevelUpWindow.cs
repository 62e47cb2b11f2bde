using UnityEngine;

// The window shown when the player reaches a new level. It listens from the start, hidden; closing it lets the
// tutorial go on past its first level.
public class LevelUpWindow : DialogInterface
{
	[SerializeField]
	private TextContainer LevelText;

	void Awake()
	{
		ExpManager.OnLevelUp += OnLevelUp;
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		ExpManager.OnLevelUp -= OnLevelUp;
	}

	void OnLevelUp(uint level)
	{
		LevelText.SetText(level.ToString());
		Show();
	}

	public override void Hide()
	{
		base.Hide();
		FTUEManager.LevelUpWindowClosed = true;
	}
}
