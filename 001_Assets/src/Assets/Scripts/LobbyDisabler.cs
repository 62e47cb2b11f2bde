using UnityEngine;

/// <summary>
/// Enables or disables an object when the lobby is loaded.
/// </summary>
public class LobbyDisabler : MonoBehaviour
{
	/// <summary>
	/// The target game object to disable when the lobby loads,
	/// or enable if DisableOutOfLobby is set.
	/// </summary>
	[SerializeField] private GameObject Target;

	/// <summary>
	/// If set, the target will be disabled when we are NOT in the lobby.
	/// </summary>
	[Tooltip("Set to disable outside the lobby instead of inside the lobby")]
	[SerializeField] private bool DisableOutOfLobby;

	/// <summary>
	/// Checks when a new level has loaded to toggle the target GameObject.
	/// </summary>
	/// <param name="level">Level.</param>
	private void OnLevelWasLoaded(int level)
	{
		// Determine if we have entered the lobby scene,
		// and check if we should disable the target for that case.
		bool lobbyDisabled = (Application.loadedLevelName == Lobby.SCENE_NAME) != DisableOutOfLobby;

		// If we are not disabling the target, the target is active.
		Target.SetActive(!lobbyDisabled);
	}
}
