/*
 * Runs the casino scenes against a LocalServer started for each test: the preloading and loading
 * scenes into the lobby, the player's chips, XP, level and blobs kept between runs, PRS sign-in
 * and Vault values and blobs, and levels, charms and boosts. Server answers arrive in real time,
 * so Until steps frames with short real sleeps until a condition holds, while Run's waits move
 * game time. StartInLobby seeds the level and XP in PlayerPrefs before the preloading scene
 * starts, and SignInAsGuest presses the guest button and returns the user ID of the token that
 * comes back. Dispose shuts the game down through the base class, then stops the server.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using MessageSystem;
using PRSVault;
using PRSVault.RESTServiceClient;
using Servers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	// The casino: preloading and loading into the lobby, the player's data, PRS sign-in and the Vault cloud save
	// against the servers' stand-in, XP and levels, charms and boosts.
	public class CasinoTests : GameTest, IDisposable
	{
		const string Game = "polarslots";
		/// <summary>
		/// xUnit makes a new instance per test, so each test gets its own server.
		/// </summary>
		readonly LocalServer m_Server = LocalServer.Start();

		void IDisposable.Dispose()
		{
			base.Dispose();
			m_Server.Dispose();
		}

		static string Text(string path) => Find(path).GetComponent<tk2dTextMesh>().text;
		static string ActiveScene => SceneManager.GetActiveScene().name;

		// Frames at the real frame rate until the servers' answers have done their part (at most 10 s).
		static void Until(Func<bool> done)
		{
			// Gives up after 10 s of real time; the assert then fails with the condition still
			// false.
			for (var end = DateTime.UtcNow.AddSeconds(10); !done() && DateTime.UtcNow < end; Thread.Sleep(5)) Engine.Frame();
			Assert.True(done());
		}

		void StartInLobby(int level = 1, int exp = 0)
		{
			PlayerPrefs.SetString("level", level.ToString());
			PlayerPrefs.SetString("xp", exp.ToString());
			Engine.Start("preloading_scene");
			Run("wait 0.2");
			Assert.Equal("lobby_scene", ActiveScene);
		}

		string SignInAsGuest()
		{
			Run("click LoginDialog/Frame/GuestButton");
			Until(() => AuthTokenManager.instance.GetAuthToken() != null);
			return AuthTokenManager.instance.GetAuthToken().UserID;
		}

		[Fact]
		public void PreloadingCarriesThePlayerThroughTheLoadingSceneIntoTheLobby()
		{
			Engine.Start("preloading_scene");
			// 0.04 s in, the loading scene holds the persistent data; by 0.14 s the lobby is
			// active.
			Run("wait 0.04");
			Assert.Equal("loading_scene", ActiveScene);
			Assert.NotNull(PersistentDataManager.Instance);
			Assert.True(Find("PreLobbyLoadingScreen").activeSelf);
			Run("wait 0.1");
			Assert.Equal("lobby_scene", ActiveScene);
			Assert.False(Find("PersistentObjects(Clone)/SceneLoadingScreen(Clone)").activeSelf);
			Assert.Equal("1", Text("HUD/Level"));
			// Loading the lobby again while it is active logs an error, and the pre-lobby screen
			// is gone a second later.
			PersistentObjects.LoadLevel(Lobby.SCENE_NAME);
			Assert.Contains("Error: Scene already loaded", Log);
			Run("wait 1");
			Assert.Throws<ArgumentException>(() => Find("PreLobbyLoadingScreen"));
		}

		[Fact]
		public void TheLoadingScreenWaitsForTheSignedInPlayersDataAtMostTenSeconds()
		{
			StartInLobby();
			SignInAsGuest();
			Restart("preloading_scene");
			// With requests refused, the loading screen still holds at 5 s and gives up before
			// 10.5 s.
			m_Server.Refuse = true;
			Run("wait 5");
			Assert.Equal("loading_scene", ActiveScene);
			Assert.True(Find("PersistentObjects(Clone)/SceneLoadingScreen(Clone)").activeSelf);
			Run("wait 5.5");
			Assert.Equal("lobby_scene", ActiveScene);
		}

		[Fact]
		public void ChipsXpLevelTutorialAndLoginPreferenceSetInOneRunAreThereInTheNext()
		{
			// With the server refusing, chips, XP and blobs must come back from the device alone.
			m_Server.Refuse = true;
			StartInLobby();
			var modified = new List<long>();
			PersistentDataManager.OnChipsModified += modified.Add;
			PersistentDataManager.ModifyChipCount(500);
			PersistentDataManager.ModifyChipCount(-200);
			// 250 XP from level 1 ends at level 2 with 50 left, as checked after the restart.
			ExpManager.AddExp(250);
			PersistentDataManager.LoginPreference = LOGIN_TYPE.DEFAULT_LOGIN;
			PersistentDataManager.SetFTUEState(FTUEManager.FTUEStates.LOBBY);
			PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.rebuyCountKey, 3L);
			// OnChipsModified passes each change, not the new total.
			Assert.Equal(new long[] { 500, -200 }, modified);
			Assert.Equal(3, PersistentDataManager.GetBlobInt(SaveDataKeys.BlobID, SaveDataKeys.rebuyCountKey));
			Run("pause");
			Run("resume");
			Assert.Equal(PersistentDataManager.InitialChipValue + 300, PersistentDataManager.GetChips());

			Restart("preloading_scene");
			Run("wait 0.2");
			Assert.Equal(PersistentDataManager.InitialChipValue + 300, PersistentDataManager.GetChips());
			Assert.Equal(2, PersistentDataManager.GetLevel());
			Assert.Equal(50, PersistentDataManager.GetEXP());
			Assert.Equal("2", Text("HUD/ExpBar/LevelText"));
			Assert.Equal(LOGIN_TYPE.DEFAULT_LOGIN, PersistentDataManager.LoginPreference);
			Assert.Equal(FTUEManager.FTUEStates.LOBBY, PersistentDataManager.GetFTUEState());
			Assert.Equal(3, PersistentDataManager.GetBlobInt(SaveDataKeys.BlobID, SaveDataKeys.rebuyCountKey));
		}

		[Fact]
		public void AGuestSignInSavesThroughTheVaultAndAUserChangeTakesTheServersCopy()
		{
			StartInLobby();
			string user = SignInAsGuest();
			Assert.Equal(LOGIN_TYPE.DEFAULT_LOGIN, PersistentDataManager.LoginPreference);

			PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.lastRewardKey, "yesterday");
			// After the request, Until waits for the server's copy to hold the value.
			PersistentDataManager.RequestBlobSave(SaveDataKeys.BlobID);
			Until(() => m_Server.Blob(user, Game, SaveDataKeys.BlobID)?.Contains("yesterday") == true);

			// UserChange empties the local blob at once; the server's copy comes back later.
			PersistentDataManager.UserChange();
			Run("wait 0.02");
			Assert.Null(PersistentDataManager.GetBlobString(SaveDataKeys.BlobID, SaveDataKeys.lastRewardKey));
			Until(() => PersistentDataManager.GetBlobString(SaveDataKeys.BlobID, SaveDataKeys.lastRewardKey) == "yesterday");
		}

		[Fact]
		public void ValuesComeFromTheServerAndChangesGoToIt()
		{
			StartInLobby();
			string user = SignInAsGuest();
			// Waits for the first upload before overwriting the server's chips, then checks both
			// ways: 70,000 comes down, and 70,000 - 1,000 = 69,000 goes up.
			Until(() => m_Server.Value(user, Game, "chips") != null);
			m_Server.SetValue(user, Game, "chips", 70000);
			Restart("preloading_scene");
			Until(() => PersistentDataManager.GetChips() == 70000);
			PersistentDataManager.ModifyChipCount(-1000);
			Until(() => m_Server.Value(user, Game, "chips") == 69000);
		}

		[Fact]
		public void ASignInDuringPlaySendsTheValuesToTheVaultAndASecondDeviceGetsThem()
		{
			StartInLobby(6, 70);
			PersistentDataManager.ModifyChipCount(29000);
			string user = SignInAsGuest();
			// The device's chips were InitialChipValue + 29,000 before the sign-in, so 54,000
			// means a starting value of 25,000.
			Until(() => m_Server.Value(user, Game, "chips") == 54000 && m_Server.Value(user, Game, "xp") == 70 && m_Server.Value(user, Game, "level") == 6);

			// A second persistent data path acts as a device with no local save, which starts at
			// InitialChipValue until the same guest signs in.
			Restart("preloading_scene", System.IO.Path.Combine(Application.persistentDataPath, "second-device"));
			Run("wait 0.2");
			Assert.Equal(PersistentDataManager.InitialChipValue, PersistentDataManager.GetChips());
			Assert.Equal(user, SignInAsGuest());
			Until(() => PersistentDataManager.GetChips() == 54000 && PersistentDataManager.GetEXP() == 70 && PersistentDataManager.GetLevel() == 6);
		}

		[Fact]
		public void AfterARefusedTokenTheNewSignInKeepsTheDevicesChipsAndWhatWasWonAfter()
		{
			// The saved token for user9 is refused, so the game signs in again and gets user1; the
			// device's 6,000 plus the 2,000 won, 8,000, reaches the server.
			PlayerPrefs.SetString("authToken", "1|user9|4102444800|polarslots|prs|unknown");
			PlayerPrefs.SetInt("loginPref", (int)LOGIN_TYPE.DEFAULT_LOGIN);
			PlayerPrefs.SetString("chips", "6000");
			Engine.Start("preloading_scene");
			Until(() => Log.Exists(l => l.StartsWith("LoginManager: signed in as user1")));
			PersistentDataManager.ModifyChipCount(2000);
			Until(() => m_Server.Value("user1", Game, "chips") == 8000);
			Run("pause");
			Run("resume");
			Run("sleep 0.5");
			Assert.Equal(8000, PersistentDataManager.GetChips());
		}

		[Fact]
		public void ChipsWonAsTheSignInCompletesAreAddedToTheServersChips()
		{
			m_Server.SetValue("user1", Game, "chips", 70000);
			// a win the moment the token comes, before the server's chips have come
			AuthTokenManager.instance.OnAuthTokenSet += token => PersistentDataManager.ModifyChipCount(2000);
			StartInLobby();
			SignInAsGuest();
			Until(() => PersistentDataManager.GetChips() == 72000);
			Run("pause");
			Until(() => m_Server.Value("user1", Game, "chips") == 72000);
		}

		[Fact]
		public void LinkingFacebookGivesTheBonusOnceAndShowsTheProfile()
		{
			StartInLobby();
			Run("click Profile/FacebookButton");
			Until(() => PersistentDataManager.LoginPreference == LOGIN_TYPE.FACEBOOK_LOGIN);
			// The bonus is added once to the starting chips.
			Assert.Equal(PersistentDataManager.InitialChipValue + PersistentDataManager.FacebookBonus, SlotCredits.credits);
			Assert.NotNull(AuthTokenManager.instance.GetAuthToken());
			Run("wait 0.1");
			Assert.False(Find("Profile/FacebookButton").activeSelf);

			Run("click LoginDialog/Frame/GuestButton");
			Restart("preloading_scene");
			Until(() => ActiveScene == "lobby_scene");
			long chips = SlotCredits.credits;
			// A second link after a restart leaves the chips unchanged: the bonus is given once.
			Run("click Profile/FacebookButton");
			Until(() => PersistentDataManager.LoginPreference == LOGIN_TYPE.FACEBOOK_LOGIN);
			Assert.Equal(chips, SlotCredits.credits);
		}

		[Theory]
		[InlineData("secret", null)]
		[InlineData("guess", PRSResponse.ResponseState.AUTH_FAILED)]
		[InlineData(null, PRSResponse.ResponseState.BAD_RESPONSE)]
		public void ASignInWithAWrongPasswordOrARefusingServerFails(string password, PRSResponse.ResponseState? failure)
		{
			PRS.InitPRS(Game);
			PRSResponse answer = null;
			AUTHResultDelegate done = r => answer = r;
			// The first sign-in with a new name creates the account, so the second call tests
			// login.
			PRS.PRSAuthUsername(done, done, "ann", "secret");
			Until(() => answer != null);
			Assert.Equal(PRSResponse.ResponseState.SUCCESS_CREATION, answer.State);

			answer = null;
			// The null-password row makes the server refuse, giving BAD_RESPONSE; a wrong password
			// gives AUTH_FAILED; only success carries a token.
			m_Server.Refuse = password == null;
			PRS.PRSAuthUsername(done, done, "ann", password ?? "secret");
			Until(() => answer != null);
			Assert.Equal(failure ?? PRSResponse.ResponseState.SUCCESS_LOGIN, answer.State);
			Assert.Equal(failure == null, answer.Token != null);
		}

		[Theory]
		[InlineData(3600, true)]
		[InlineData(-60, false)]
		public void OnlyATokenThatHasNotExpiredSignsThePlayerIn(int tokenSeconds, bool signedIn)
		{
			// Sets the lifetime of issued tokens; -60 makes the token already expired.
			m_Server.TokenSeconds = tokenSeconds;
			StartInLobby();
			Run("click LoginDialog/Frame/GuestButton");
			Until(() => !PersistentDataManager.LoginInProgress && Log.Exists(l => l.StartsWith("LoginManager:")));
			Assert.Equal(signedIn, AuthTokenManager.instance.GetAuthToken() != null);
			Assert.Equal(!signedIn, Log.Contains("LoginManager: sign-in failed (AUTH_FAILED): AUTHORIZATION FAILED"));
		}

		[Fact]
		public void ARefusedTokenIsDroppedAndThePlayerSignsInAgain()
		{
			StartInLobby();
			string user = SignInAsGuest();
			// An appended x makes a token the server does not know.
			string unknown = AuthTokenManager.instance.GetAuthToken().GetCompleteToken() + "x";
			PersistentDataManager.SetLocalAuthTokenSave(unknown);
			Restart("preloading_scene");
			Until(() => AuthTokenManager.instance.GetAuthToken()?.GetCompleteToken() is string token && token != unknown);
			Assert.Contains("AuthTokenManager: the server refused the auth token", Log);
			// The new sign-in returns the same user, so the guest identity outlasts the dropped
			// token.
			Assert.Equal(user, AuthTokenManager.instance.GetAuthToken().UserID);
		}

		[Fact]
		public void TheVaultReadsABlobUnderTheGameItWroteItFor()
		{
			StartInLobby();
			SignInAsGuest();
			var token = AuthTokenManager.instance.GetAuthToken();
			// Writes and reads under the same changed application ID; the callback takes the JSON
			// or, failing that, the result.
			Vault.SetApplicationID(Game + "-hd");
			object read = null;
			Vault.SetBlobData("Trophies", "{\"gold\": 1}", token, (ok, v) => Vault.GetBlobData("Trophies", token, (json, r) => read = json ?? r.Result));
			Until(() => read != null);
			// Whole JSON numbers arrive as long.
			Assert.Equal(1L, ((Dictionary<string, object>)read)["gold"]);
		}

		[Fact]
		public void AFriendInviteRewardIsClaimedOnce()
		{
			string facebookToken = null;
			Facebook.Unity.FB.LogInWithReadPermissions(null, r => facebookToken = r.AccessToken.TokenString);
			int completed = 0;
			new FriendInviteReward(facebookToken, "invite-1", r => completed++);
			Until(() => completed == 1);
			// The same invite claimed again completes too, with a 409 logged as an exception.
			new FriendInviteReward(facebookToken, "invite-1", r => completed++);
			Until(() => completed == 2);
			Assert.Contains("Invite Friend Award Response: OK", Log);
			Assert.Contains(Log, l => l.StartsWith("Exception: ") && l.Contains("409"));
		}

		[Fact]
		public void AHandlerThatThrowsIsCalledOnce()
		{
			int calls = 0;
			var request = new RESTServiceRequest(HTTPVerb.GET, "unused", 443, "facebook/login");
			request.RequestCompleteHandler = r => { calls++; throw new InvalidOperationException(); };
			RESTServiceClient.MakeServiceRequest(request);
			Until(() => calls > 0);
			// An extra 200 ms to catch a second call after the handler throws.
			Thread.Sleep(200);
			Assert.Equal(1, calls);
		}

		[Fact]
		public void APostWithoutABodyIsSentEmpty()
		{
			RESTServiceResult answer = null;
			var request = new RESTServiceRequest(HTTPVerb.POST, "unused", 443, "v1/applications/" + Game + "/users");
			request.RequestCompleteHandler = r => answer = r;
			RESTServiceClient.MakeServiceRequest(request);
			Until(() => answer != null);
			// A POST with no body to the users endpoint is answered 201 Created.
			Assert.Equal(HttpStatusCode.Created, answer.Result);
		}

		[Fact]
		public void ErrorAnswersGiveTheirConnectionBack()
		{
			var token = new AuthToken("1|user9|4102444800|polarslots|prs|unknown");
			// Each of these requests gets an error answer; afterwards a single established
			// connection to the server port means the connection was reused.
			for (int i = 0; i < 3; i++)
			{
				bool answered = false;
				Vault.GetValue("chips", v => answered = true, token);
				Until(() => answered);
			}
			int port = new Uri(System.Environment.GetEnvironmentVariable(LocalServer.UrlSetting)).Port;
			Assert.Single(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections(), c => c.RemoteEndPoint.Port == port && c.State == TcpState.Established);
		}

		// The client's calls made meanwhile go to the stand-in's Facebook login: answers that are JSON without a value.
		static void WithoutAValue(Action call)
		{
			string url = System.Environment.GetEnvironmentVariable(LocalServer.UrlSetting);
			// The trailing ? turns whatever path the client adds into a query; the URL is put back
			// once call has started its request.
			System.Environment.SetEnvironmentVariable(LocalServer.UrlSetting, url + "/facebook/login?");
			call();
			System.Environment.SetEnvironmentVariable(LocalServer.UrlSetting, url);
		}

		[Fact]
		public void ABlobAnswerWithoutAValueStillReachesTheCaller()
		{
			RESTServiceResult answer = null;
			WithoutAValue(() => Vault.GetBlobData("SaveData", new AuthToken("1|user1|4102444800|polarslots|prs|x"), (json, r) => answer = r));
			Until(() => answer != null);
			Assert.True(answer.Successful);
		}

		[Fact]
		public void AValueAnswerWithoutAValueStillReachesTheCaller()
		{
			bool answered = false;
			WithoutAValue(() => Vault.GetValue("chips", v => answered = v == null, new AuthToken("1|user1|4102444800|polarslots|prs|x")));
			Until(() => answered);
		}

		[Fact]
		public void SlotXpCrossesALevelOnTheHudWithTheLevelUpEvent()
		{
			StartInLobby(1, 150);
			var levelUps = new List<uint>();
			ExpManager.OnLevelUp += levelUps.Add;
			LevelUpEvent levelUpEvent = null;
			GameEventBus.RegisterEventListener(typeof(LevelUpEvent), m => levelUpEvent = (LevelUpEvent)m, 0);
			// From level 1 with 150 XP this award reaches level 2 with 50 left; OnLevelUp fires
			// during the call, the event bus a frame later.
			AwardSlotXp.AwardWithAnchor(500, 500, Vector3.zero);
			Assert.Equal(new uint[] { 2 }, levelUps);
			Assert.Equal(50u, ExpManager.Exp);
			Run("wait 0.02");
			Assert.Equal(2u, levelUpEvent.Level);
			Assert.Equal("2", Text("HUD/Level"));

			// The bar shows LEVEL UP! after 3.1 s with the old level, and the new level 1.5 s
			// later once the text is gone.
			Run("wait 3.1");
			Assert.Equal("LEVEL UP!", Text("HUD/ExpBar/LevelUpText(Clone)"));
			Assert.Equal("1", Text("HUD/ExpBar/LevelText"));
			Run("wait 1.5");
			Assert.Equal("2", Text("HUD/ExpBar/LevelText"));
			Assert.Throws<ArgumentException>(() => Find("HUD/ExpBar/LevelUpText(Clone)"));

			AwardSlotXp.AwardWithAnchor(200, 500, Vector3.zero);
			Run("wait 3.1");
			Assert.Equal(0.4f, Find("HUD/ExpBar/Bar").GetComponent<tk2dClippedSprite>().ClipRect.width, 3);
		}

		/// <summary>
		/// From the rows: 5 + 250 XP reaches level 6 at 50; level 6 keeps 250; at the maximum level
		/// 50 XP stops at 1,999, both from 1,900 + 100 and from 2,100 + 5.
		/// </summary>
		[Theory]
		[InlineData(5, 0, 250, 6, 50)]
		[InlineData(6, 0, 250, 6, 250)]
		[InlineData(50, 1900, 100, 50, 1999)]
		[InlineData(50, 2100, 5, 50, 1999)]
		public void TheLevelTableSetsTheXpOfEachLevelUpToTheMaxLevel(int level, int exp, int add, int newLevel, int newExp)
		{
			StartInLobby(level, exp);
			var anchor = new GameObject("Anchor");
			Example.Build.Add<CallaZa.AwardXpAction>(anchor, new { ExpAmount = ExpManager.EXP_AMOUNT.SL_BONUS_END, ExpAnchor = anchor.transform });
			// Sets the SL_BONUS_END amount after the component is added and before its action
			// runs.
			ExpManager.ConfigExpTable(new Dictionary<string, object> { ["SL_BONUS_END"] = (long)add });
			Run("call Anchor AwardXpAction.DoAction");
			Assert.Equal((long)newLevel, PersistentDataManager.GetLevel());
			Assert.Equal((long)newExp, PersistentDataManager.GetEXP());
		}

		[Theory]
		[InlineData(1, 1000, false, false)]
		[InlineData(7, 2500, true, true)]
		public void LevelRewardsAndUnlocksFollowTheLevel(int level, int dailyReward, bool clover, bool horseshoe)
		{
			StartInLobby(level);
			Assert.Equal(dailyReward, LevelRewardManager.GetDailyRewardForLevel());
			Assert.Equal(clover, LevelRewardManager.GetCharmShouldBeUnlocked("clover"));
			Assert.Equal(horseshoe, LevelRewardManager.GetCharmShouldBeUnlocked("horseshoe"));
			// BlackJack's unlock level differs with the second argument: 5 for 1, 1 for 2.
			Assert.Equal(5, LevelRewardManager.GetUnlockLevelForGame("BlackJack", 1));
			Assert.Equal(1, LevelRewardManager.GetUnlockLevelForGame("BlackJack", 2));
		}

		[Fact]
		public void ACharmGrantedByLevelBoostsXpUntilItExpiresAndStaysOwned()
		{
			StartInLobby(6);
			var added = new List<string>();
			// Registered after the start, yet it receives clover: the level grant happens on the
			// first IsCharmOwned call.
			CharmManager.OnCharmAdded += c => added.Add(c.Name);
			Assert.True(CharmManager.IsCharmOwned("clover"));
			Assert.Equal(new[] { "clover" }, added);
			CharmManager.ActivateCharm("clover");
			Assert.Equal("clover", CharmManager.EquippedCharm.Name);
			AwardSlotXp.AwardWithAnchor(500, 500, Vector3.zero);
			// Clover adds a quarter: 500 gives 125 here and 100 once it has expired (225 - 125).
			Assert.Equal(125, PersistentDataManager.GetEXP());

			var boost = CharmManager.EquippedCharm.CharmBonus;
			int activation = boost.ActivationTime;
			// 1.1 s of real time while paused moves ActivationTime forward, so paused time does
			// not count.
			Run("pause");
			Thread.Sleep(1100);
			Run("resume");
			Assert.True(boost.ActivationTime > activation);

			// Moving the start back past Duration + 10 ends the boost on the next frame.
			boost.ActivationTime -= boost.Duration + 10;
			Run("wait 0.02");
			Assert.Null(CharmManager.EquippedCharm);
			AwardSlotXp.AwardWithAnchor(500, 500, Vector3.zero);
			Assert.Equal(225, PersistentDataManager.GetEXP());

			Restart("preloading_scene");
			Run("wait 0.2");
			Assert.True(CharmManager.CharmList["clover"].Owned);
		}

		[Fact]
		public void ACharmIsNotActivatedAgainWhileActiveOrCoolingDown()
		{
			StartInLobby(2);
			int changes = 0;
			CharmManager.OnCharmChanged += c => changes++;
			CharmManager.IsCharmOwned("clover");
			CharmManager.ActivateCharm("clover");
			var boost = CharmManager.EquippedCharm.CharmBonus;
			// A second activation while active is ignored; after expiry the cooldown refuses it
			// and logs.
			CharmManager.ActivateCharm("clover");
			Assert.Equal(1, changes);

			boost.ActivationTime -= boost.Duration;
			Run("wait 0.02");
			CharmManager.ActivateCharm("clover");
			Assert.Null(CharmManager.EquippedCharm);
			Assert.Contains(Log, l => l.StartsWith("Charm 'clover' not ready"));
		}

		[Fact]
		public void EquippingAnotherCharmEndsTheBoostOfTheOneBefore()
		{
			StartInLobby(7);
			CharmManager.IsCharmOwned("clover");
			CharmManager.IsCharmOwned("horseshoe");
			CharmManager.ActivateCharm("clover");
			CharmManager.ActivateCharm("horseshoe");
			Assert.Equal("horseshoe", CharmManager.EquippedCharm.Name);
			AwardSlotXp.AwardWithAnchor(500, 500, Vector3.zero);
			// 100 XP is the unboosted amount, so clover's boost ended with the switch.
			Assert.Equal(100, PersistentDataManager.GetEXP());
		}

		[Theory]
		[InlineData("all", "lobby_scene", 1.0f)]
		[InlineData("category_table", "lobby_scene", 0f)]
		public void ABoostCountsOnlyWithinItsScope(string scope, string scene, float bonus)
		{
			// The die boost adds CHIPS_WON × 1; ApplyChipsWonBoost(200) returns 200 with scope all
			// and 0 when the lobby is outside the scope.
			Configs(("sc-charmconfig", "{\"charmList\": [{\"charmName\": \"die\", \"charmIcon\": \"die\", \"charmDescription\": \"x2\", \"timeBetweenUses\": 60, \"boost\": {\"id\": \"die\", \"duration\": 60, \"scope\": \"" + scope + "\", \"effects\": [{\"type\": \"CHIPS_WON\", \"amount\": 1}]}}]}"),
				("sc-levelconfig", "{\"LevelRewards\": [{\"level\": 1, \"Charms\": [\"die\"]}]}"));
			StartInLobby();
			Run("load " + scene);
			CharmManager.IsCharmOwned("die");
			CharmManager.ActivateCharm("die");
			Assert.Equal((int)(200 * bonus), SlotBoosts.ApplyChipsWonBoost(200));
		}

		[Fact]
		public void AGameScopedBoostNamesAGameTheBundlesDoNotHold()
		{
			StartInLobby();
			var boost = new Boost();
			boost.ConfigBoost(new Dictionary<string, object> { ["id"] = "die", ["duration"] = 60L, ["scope"] = "game_PolarBowler", ["effects"] = new List<object>() });
			// A game_ scope is shown by the name after the prefix.
			Assert.Equal("PolarBowler Only", boost.GetScopeString());
		}

		[Fact]
		public void AWholeChipMultiplierIsKept()
		{
			Configs(("sc-stores", "{\"gp_stores\": {\"chips\": [{\"id\": \"10k\", \"type\": \"chips\", \"chipmultiplier\": 2}]}}"));
			new GameObject("Store").AddComponent<SKUManager>();
			Run("wait 0.02");
			// The integer 2 in the JSON comes out as 2f.
			Assert.Equal(2f, SKUManager.GetSKUSForStore("chips")[0].ChipMultiplier);
		}

		[Fact]
		public void CharmCallsWithoutAConfigOrANameAreRefused()
		{
			// Before the engine starts no config is loaded: the charm is not owned and activating
			// it does not throw.
			Assert.False(CharmManager.IsCharmOwned("clover"));
			CharmManager.ActivateCharm("clover");
			StartInLobby();
			// A null name is refused after the config is loaded as well.
			Assert.False(CharmManager.IsCharmOwned(null));
			Assert.Null(CharmManager.GetCharm(null));
			Assert.Contains("CharmManager: charmlist is null", Log);
		}
	}
}
