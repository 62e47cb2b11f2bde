using System.Collections.Generic;
using Facebook.Unity;
using PRSVault;
using UnityEngine;

/// <summary>
/// Signs the player in to PRS the way they chose (LoginPreference): as a guest on this device, or with Facebook.
/// The token it gets lets the player data go to the Vault cloud save. No sign-in is tried while a valid token is kept.
/// PRS answers on another thread: the answer is kept and handled in Update.
/// </summary>
public class LoginManager : MonoBehaviour
{
	[SerializeField]
	private string ApplicationID = "polarslots";
	[SerializeField]
	private float RetrySeconds = 30f;

	private float m_nextAttemptTime = 0f;
	private PRSResponse m_response = null;

	void Awake()
	{
		PRS.InitPRS(ApplicationID);
	}

	void Update()
	{
		PRSResponse response = System.Threading.Interlocked.Exchange(ref m_response, null);
		if (response != null)
		{
			OnResponse(response);
		}

		if (PersistentDataManager.LoginInProgress || Time.time < m_nextAttemptTime || AuthTokenManager.instance.GetAuthToken() != null)
		{
			return;
		}

		switch (PersistentDataManager.LoginPreference)
		{
			case LOGIN_TYPE.DEFAULT_LOGIN:
				PersistentDataManager.LoginInProgress = true;
				PRS.PRSAuthUsername(OnAnswer, OnAnswer);
				break;
			case LOGIN_TYPE.FACEBOOK_LOGIN:
				PersistentDataManager.LoginInProgress = true;
				FB.LogInWithReadPermissions(new List<string> { "public_profile" }, OnFacebookLogin);
				break;
		}
	}

	void OnFacebookLogin(ILoginResult result)
	{
		if (result.Error != null || result.Cancelled)
		{
			OnAnswer(new PRSResponse { State = PRSResponse.ResponseState.AUTH_FAILED, ErrorMessage = result.Error });
			return;
		}
		PRS.PRSAuthFacebook(OnAnswer, OnAnswer, result.AccessToken.UserId, result.AccessToken.TokenString);
	}

	void OnAnswer(PRSResponse response)
	{
		m_response = response;
	}

	void OnResponse(PRSResponse response)
	{
		PersistentDataManager.LoginInProgress = false;
		if (response.Token == null)
		{
			Debug.LogErrorFormat("LoginManager: sign-in failed ({0}): {1}", response.State, response.ErrorMessage);
			m_nextAttemptTime = Time.time + RetrySeconds;
			return;
		}

		Debug.LogFormat("LoginManager: signed in as {0} ({1})", response.Token.UserID, response.State);
		PersistentDataManager.SetUserNameFromProfile(response.Profile as Dictionary<string, object>);
		AuthTokenManager.instance.SetAuthToken(response.Token.GetCompleteToken());
	}
}
