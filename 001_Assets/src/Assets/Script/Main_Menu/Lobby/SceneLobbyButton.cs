/*
 * Lobby tile that launches a scene when it is released, showing optional featured and new markers
 * and a lock badge. Start reads the unlock level for sceneName and variant and locks the tile
 * while the player's level is below it. Update re-checks only while the tile is locked, so it
 * unlocks once the player levels up and never locks again. Releasing an unlocked tile whose scene
 * is on SceneList loads that scene after cancelling any asset bundle download.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
public class SceneLobbyButton : LobbyGridButton {

    [SerializeField] GameObject FeaturedBanner;
    [SerializeField] GameObject LockedSprite;
    [SerializeField] TextContainer LockedLevel;
    [SerializeField] GameObject goLeftNew;
    [SerializeField] GameObject goRightNew;

    tk2dSprite sprite;
    bool _featured = false;
    bool _leftNew = false;
    bool _rightNew = false;
    int unlockLevel;
    bool _locked;
    [SerializeField] Color DisabledColor = Color.gray;

    public bool Featured {
        get { return _featured; }
        set {
            _featured = value;
            if (FeaturedBanner != null) {
                FeaturedBanner.SetActive(_featured);
            }
        }
    }

    public bool LeftNew
    {
        get { return _leftNew; }
        set
        {
            _leftNew = value;
            if (goLeftNew != null)
            {
                goLeftNew.SetActive(_leftNew);
            }
        }
    }

    public bool RightNew
    {
        get { return _rightNew; }
        set
        {
            _rightNew = value;
            if (goRightNew != null)
            {
                goRightNew.SetActive(_rightNew);
            }
        }
    }

    public string sceneName { get; set; }
    public string url { get; set; }
    public int variant { get; set; }

    /// <summary>
    /// Only a change of value updates the badge and the tint; the badge text uses unlockLevel, so
    /// that must be set first.
    /// </summary>
    bool Locked {
        get { return _locked; }
        set {
			if( _locked != value ) {
				_locked = value;
				if (_locked) {
					LockedLevel.SetText (unlockLevel.ToString ());
					LockedSprite.SetActive (true);
				} else {
					LockedSprite.SetActive (false);
				}
				UpdateColor ();
			}
        }
    }
    void UpdateColor() {
        sprite.color = (_locked) ? DisabledColor : Color.white;
    }

    /// <summary>
    /// The sprite must be fetched before Locked is assigned, because the setter recolours it.
    /// </summary>
    protected override void Start() {
        base.Start();
        sprite = GetComponent<tk2dSprite>();
        unlockLevel = LevelRewardManager.GetUnlockLevelForGame(this.sceneName, this.variant);
        Locked = (unlockLevel > ExpManager.Level);
    }

    void Update() {
        if (Locked) {
            Locked = (unlockLevel > ExpManager.Level);
        }
    }

    /// <summary>
    /// A false result passes on the base class's refusal; a locked tile returns true, so the
    /// release counts as handled even though nothing loads.
    /// </summary>
    protected override bool OnUp() {

        if (!base.OnUp()) {
            return false;
        }

        if (this.GetType ().Equals (typeof(SceneLobbyButton)) && GameData.GameDataLoaded ()) {
            var eventParams = new System.Collections.Generic.Dictionary<string, string>();
            if (GameData.IsSlotGameScene (this.sceneName)) {
                eventParams.Add ("slotName", this.sceneName);
            } else if (GameData.IsTableGameScene (this.sceneName)) {
                eventParams.Add ("gameName", this.sceneName);
                eventParams.Add ("variant", this.variant.ToString ());
            }
        }

        if (Locked) {
            Debug.Log("LOCKED");
            return true;
        }

		if (SceneList.IsSceneValid (sceneName)) {
			StartCoroutine (LoadLevel ());
		} else {
			Debug.LogErrorFormat ("SceneButton: Invalid scene: {0}", sceneName);
		}
        return true;
    }

    /// <summary>
    /// Raises the cancel flag, yields one frame so a running download can notice it, then clears
    /// the flag so later downloads can run, and then loads the scene.
    /// </summary>
    IEnumerator LoadLevel() {
        Debug.Log("start loading level");
        if( AssetBundleManager.ShouldCancel == false ) {
            Debug.Log("sending cancel");
            AssetBundleManager.ShouldCancel = true;
        }
        yield return null; // let download finish cancelling

        AssetBundleManager.ShouldCancel = false;
        PersistentObjects.LoadLevel(this.sceneName);
    }

}
