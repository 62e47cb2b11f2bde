/*
 * Logs the player in to a PRSVault profile through the Facebook SDK, and hides its own GameObject
 * while Facebook is the stored login preference. OnClick starts the SDK login. Its callback either
 * builds an AUTH_FAILED response or passes the Facebook user id and token to PRSVault. The success
 * and failure callbacks only store the response in a field, and Update consumes it later.
 * m_bLoginPending blocks overlapping attempts until one of those callbacks clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProfileFacebookLogin : MonoBehaviour
{
	public ProfileFacebookLogin()
	{
	}

	private void Start()
	{
		this.m_bLoginPending = false;
	}

	private void Update()
	{
		if (PersistentDataManager.LoginPreference == LOGIN_TYPE.FACEBOOK_LOGIN)
		{
			base.gameObject.SetActive(false);
		}
		else
		{
			base.gameObject.SetActive(true);
		}
		// Each stored response is set back to null once handled, so it takes effect in a single
		// Update.
		if (this.m_SuccessResponse != null)
		{
			PersistentDataManager.LoginPreference = LOGIN_TYPE.FACEBOOK_LOGIN;
			// The Facebook bonus is granted only when the profile was newly created, not when an
			// existing linked profile was logged in to.
			if (this.m_SuccessResponse.State == PRSVault.PRSResponse.ResponseState.SUCCESS_CREATION)
			{
				SlotCredits.depositCredits(PersistentDataManager.FacebookBonus);
			}
			this.m_SuccessResponse = null;
		}
		if (this.m_FailResponse != null)
		{
			// An already linked profile leaves the current preference unchanged and only writes a
			// log line; any other failure resets the preference to default login.
			if (this.m_FailResponse.State == PRSVault.PRSResponse.ResponseState.PROFILE_ALREADY_LINKED)
			{
				UnityEngine.Debug.Log("Attempting to log user in to existing account");
			}
			else
			{
				PersistentDataManager.LoginPreference = LOGIN_TYPE.DEFAULT_LOGIN;
			}
			this.m_FailResponse = null;
		}
	}

	private void OnClick()
	{
		if (!this.m_bLoginPending)
		{
			this.m_bLoginPending = true;
			Facebook.Unity.FB.LogInWithReadPermissions(new List<string> { "public_profile" }, this.OnFacebookLogin);
		}
	}

	private void OnFacebookLogin(Facebook.Unity.ILoginResult result)
	{
		// A cancelled login can have a null Error, so the failure response may carry a null
		// ErrorMessage.
		if (result.Error != null || result.Cancelled)
		{
			this.OnAsyncLoginFailure(new PRSVault.PRSResponse { State = PRSVault.PRSResponse.ResponseState.AUTH_FAILED, ErrorMessage = result.Error });
			return;
		}
		PRSVault.PRS.PRSAuthFacebook(this.OnAsyncLoginSuccess, this.OnAsyncLoginFailure, result.AccessToken.UserId, result.AccessToken.TokenString);
	}

	private void OnAsyncUpdateFailure(PRSVault.PRSResponse response)
	{
		UnityEngine.Debug.LogFormat("ProfileFacebookLogin.OnAsyncLoginFailure\nFailed to add Facebook profile to existing account.\nError: {0}\nState: {1}", new object[]
		{
			response.ErrorMessage,
			response.State
		});
		this.m_bLoginPending = false;
		this.m_FailResponse = response;
	}

	private void OnAsyncUpdateSuccess(PRSVault.PRSResponse response)
	{
		UnityEngine.Debug.Log("ProfileFacebookLogin.OnAsyncUpdateSuccess\nFacebook profile added to existing account successfully!");
		this.m_bLoginPending = false;
		this.m_SuccessResponse = response;
	}

	private void OnAsyncLoginFailure(PRSVault.PRSResponse response)
	{
		this.m_bLoginPending = false;
		this.m_FailResponse = response;
	}

	private void OnAsyncLoginSuccess(PRSVault.PRSResponse response)
	{
		UnityEngine.Debug.Log("ProfileFacebookLogin.OnAsyncLoginSuccess\nFacebook linked account logged in to.");
		// The user name and auth token are stored before the response is handed to Update, so the
		// success branch there sees them already set.
		PersistentDataManager.SetUserNameFromProfile(response.Profile as Dictionary<string, object>);
		AuthTokenManager.instance.SetAuthToken(response.Token.GetCompleteToken());
		this.m_bLoginPending = false;
		this.m_SuccessResponse = response;
	}

	/// <summary>
	/// Set by OnClick and cleared by every async callback, so taps during a pending login are
	/// ignored.
	/// </summary>
	private bool m_bLoginPending;

	private PRSVault.PRSResponse m_FailResponse;

	private PRSVault.PRSResponse m_SuccessResponse;
}
