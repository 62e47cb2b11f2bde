using UnityEngine;

/// <summary>
/// This class holds sounds for bonus games. Each bonus game will have its own
/// </summary>
public class BonusGameSounds : MonoBehaviour
{
	[SerializeField] private AudioClip BonusStartSound;
	[SerializeField] private AudioClip BonusEndSound;
	[SerializeField] private AudioClip BonusPickSound;

	public static BonusGameSounds Instance { get;  private set; }
	
	public AudioClip GetBonusStartSound() { return BonusStartSound; }
	public AudioClip GetBonusEndSound() { return BonusEndSound; }
	public AudioClip GetBonusPickSound() { return BonusPickSound; }

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(this);
		}
	}
}
