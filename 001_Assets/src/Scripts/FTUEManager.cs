/*
 * Runs the first-time tutorial as a state machine over FTUEStates. The current state is read from
 * and written to PersistentDataManager, and each step is handled in Update once per frame. Most
 * steps follow the same pattern: block input with FTUEInputBlocker while a keyed one-second delay
 * runs, then create that step's overlay once, and advance the state when the overlay's
 * FTUEInputCatcher reports a click. Clicked overlays are passed to FadeGameObject, and the end of
 * Update fades them out. InputCaught handles clicks only while the static _bProcessCaughtInput
 * flag is armed.
 */
using UnityEngine;

public class FTUEManager : MonoBehaviour
{
	public enum FTUEStates
	{
		UNINITIALIZED = -1,
		BIG_SPIN_START = 0,
		BIG_SPIN_RUNNING = 1,
		BIG_SPIN_COMPLETE = 2,
		LOGIN = 3,
		LOBBY = 4,
		FIRST_SLOT_PLAYING = 5,
		FIRST_LEVEL = 6,
		USE_CHARM = 7,
		SECOND_SLOT = 8,
		FTUE_COMPLETE = 9
	}

	[SerializeField] private GameObject 			FTUEBigSpinPrefab;
	[SerializeField] private GameObject 			FTUEInputBlocker;
	[SerializeField] private GameObject 			FTUEToSlots;
	[SerializeField] private GameObject 			FTUESlots;
	[SerializeField] private GameObject 			FTUEGetCharm;
	[SerializeField] private GameObject 			FTUECharmInStore;
	[SerializeField] private GameObject 			FTUECharmExplain;

	private GameObject		m_goFTUEBigSpin;
	private GameObject		m_goFTUEFacebookConfirmation;

	private GameObject 		m_goFTUEToSlots;
	private FTUEInputCatcher m_FTUEToSlotsInput;

	private GameObject 		m_goFTUESlots;
	private FTUEInputCatcher m_FTUESlotsInput;
	private bool 			m_bFirstSlotLoadComplete = false;

	private GameObject		m_goFTUEGetCharm;
	private FTUEInputCatcher m_FTUEGetCharmInput;

	private GameObject 		m_goFTUECharmInStore;
	private FTUEInputCatcher m_FTUECharmInStoreInput;

	private GameObject		m_goFTUECharmExplain;
	private FTUEInputCatcher m_FTUECharmExplainInput;

	/// <summary>
	/// One-shot gate for InputCaught. It is armed by the big spin steps and disarmed by the lobby
	/// delay and by InputCaught itself.
	/// </summary>
	static private bool 	_bProcessCaughtInput = false;

	static private FTUEManager _instance = null;

	private tk2dAnimationAdapter	m_aaFadingObject = null;

	private const float FADE_RATE = 0.1f;

	/// <summary>
	/// Every state has its own timer key, so one step's delay never reports another step's timer as
	/// started or expired.
	/// </summary>
	private const string DELAY_BIG_SPIN_KEY = "bigSpinDelay"; 	private const float DELAY_BIG_SPIN_TIME = 1.0f;
	private const string DELAY_LOBBY_KEY = "lobbyDelay"; 	private const float DELAY_LOBBY_TIME = 1.0f;
	private const string DELAY_FIRST_SLOT_KEY = "firstSlotDelay"; 	private const float DELAY_FIRST_SLOT_TIME = 1.0f;
	private const string DELAY_LEVEL_UP_KEY = "levelUpDelay"; 	private const float DELAY_LEVEL_UP_TIME = 1.0f;
	private const string DELAY_STORE_KEY = "storeDelay"; 	private const float DELAY_STORE_TIME = 1.0f;
	private const string DELAY_SECOND_SLOT_KEY = "secondSlotDelay"; 	private const float DELAY_SECOND_SLOT_TIME = 1.0f;

	/// <summary>
	/// Created in Start and ticked at the top of Update, so Update relies on Start having run
	/// first.
	/// </summary>
	static private FTUEDelayTimers m_FTUEDelayTimers = null;

	//	Singleton functions and properties
	public static FTUEManager Instance { get { return _instance; } }

	/// <summary>
	/// Nothing in this class sets it to true. FIRST_LEVEL only proceeds once it is true.
	/// </summary>
	static private bool		_bLevelUpWindowClosed = false;
	public static bool LevelUpWindowClosed
	{
		get { return _bLevelUpWindowClosed; }
		set { _bLevelUpWindowClosed = value; }
	}


	private void Awake()
	{
		// A second manager removes only its own component and keeps its GameObject, so the first
		// instance stays the singleton across scene loads.
		if (_instance != null && _instance != this)
		{
			Destroy(this);
			return;
		}
		else
		{
			_instance = this;
		}

		DontDestroyOnLoad(gameObject);
	}


	// Use this for initialization
	private void Start () 
	{
		m_FTUEDelayTimers = new FTUEDelayTimers();

		FTUEInputBlocker.SetActive(false);
	}


	private void Update()
	{
		m_FTUEDelayTimers.Update(Time.smoothDeltaTime);

		// Each case either waits or advances the state. An advance takes effect on the next frame,
		// except that LOGIN moves to LOBBY right away.
		switch (PersistentDataManager.GetFTUEState())
		{
			case FTUEStates.BIG_SPIN_START:
			case FTUEStates.BIG_SPIN_RUNNING:
			{
				// These are set again every frame while the big spin runs. The overlay appears
				// only when the daily spin is waiting, at least one second after that state was
				// first seen.
				DailySpinManager.DoFTUE = true;
				FTUEInputBlocker.SetActive(true);

				if (DailySpinManager.SpinState == DailySpinManager.DailySpinStates.WAITING_TO_SPIN)
				{
					if (!m_FTUEDelayTimers.IsTimerStarted(DELAY_BIG_SPIN_KEY))
					{
						m_FTUEDelayTimers.StartTimer(DELAY_BIG_SPIN_KEY, DELAY_BIG_SPIN_TIME);
					}

					if (m_goFTUEBigSpin == null && m_FTUEDelayTimers.IsTimerExpired(DELAY_BIG_SPIN_KEY))
					{	
						m_goFTUEBigSpin = Instantiate(FTUEBigSpinPrefab) as GameObject;
						m_goFTUEBigSpin.transform.SetPosZ(-600f);
						PersistentDataManager.SetFTUEState(FTUEStates.BIG_SPIN_RUNNING);
						
						// Arms InputCaught so that the next caught input starts the spin.
						_bProcessCaughtInput = true;
					}
				}

				break;
			}

			case FTUEStates.LOGIN:
			{
				// Hides the big spin overlay, unblocks input and goes straight on to LOBBY.
				if (m_goFTUEBigSpin != null)
				{
					m_goFTUEBigSpin.SetActive(false);
				}

				FTUEInputBlocker.SetActive(false);

				PersistentDataManager.SetFTUEState(FTUEStates.LOBBY);
				break;
			}

			case FTUEStates.LOBBY:
			{
				//	WAIT UP TO SOME AMOUNT OF TIME BEFORE SHOWING NEXT BIT
				if (!m_FTUEDelayTimers.IsTimerStarted(DELAY_LOBBY_KEY))
				{
					m_FTUEDelayTimers.StartTimer(DELAY_LOBBY_KEY, DELAY_LOBBY_TIME);
				}

				if (m_FTUEDelayTimers.IsTimerExpired(DELAY_LOBBY_KEY))
				{
					// After the delay the blocker is lifted. The overlay is created once and
					// marked DontDestroyOnLoad, because clicking it loads the SevensSlot scene
					// while the overlay is still fading.
					FTUEInputBlocker.SetActive(false);
					if (m_goFTUEToSlots == null)
					{	
						m_goFTUEToSlots = Instantiate(FTUEToSlots) as GameObject;
						m_goFTUEToSlots.transform.SetPosZ(-110f);
						DontDestroyOnLoad(m_goFTUEToSlots);

						m_FTUEToSlotsInput = m_goFTUEToSlots.GetComponent<FTUEInputCatcher>();
					}	
				}
				else
				{
					FTUEInputBlocker.SetActive(true);
					// Disarms caught-input handling while the lobby delay runs.
					_bProcessCaughtInput = false;
				}

				if (m_FTUEToSlotsInput != null && m_FTUEToSlotsInput.UserClicked)
				{
					PersistentObjects.LoadLevel("SevensSlot");
					PersistentDataManager.SetFTUEState(FTUEStates.FIRST_SLOT_PLAYING);
					FadeGameObject(m_goFTUEToSlots);
				}

				break;
			}

			case FTUEStates.FIRST_SLOT_PLAYING:
			{
				//	WAIT FOR FIRST SLOT LOAD
				if (m_bFirstSlotLoadComplete && !Application.isLoadingLevel)
				{
					if (!m_FTUEDelayTimers.IsTimerStarted(DELAY_FIRST_SLOT_KEY))
					{
						m_FTUEDelayTimers.StartTimer(DELAY_FIRST_SLOT_KEY, DELAY_FIRST_SLOT_TIME);
						FTUEInputBlocker.SetActive(true);
					}

					if (m_FTUEDelayTimers.IsTimerExpired(DELAY_FIRST_SLOT_KEY))
					{
						if (m_goFTUESlots == null && FTUESlots != null)
						{	
							m_goFTUESlots = Instantiate(FTUESlots) as GameObject;

							m_goFTUESlots.transform.SetPosZ(-600f);
							
							FTUEInputBlocker.SetActive(false);

							m_FTUESlotsInput = m_goFTUESlots.GetComponent<FTUEInputCatcher>();
						}	

						// A click spins the slot once and moves on to waiting for a level-up.
						if (m_FTUESlotsInput != null && m_FTUESlotsInput.UserClicked)
						{
							Slot.Instance.spin(false);
							PersistentDataManager.SetFTUEState(FTUEStates.FIRST_LEVEL);
							FadeGameObject(m_goFTUESlots);
						}
					}
				}

				break;
			}

			case FTUEStates.FIRST_LEVEL:
			{
				//	WAIT TO GET TO LEVEL 2 THEN OFFER A CHARM
				if (LevelUpWindowClosed)
				{
					// A player already past level 2 skips the charm steps and finishes the
					// tutorial. Below level 2 this state keeps waiting.
					if (ExpManager.Level > 2)
					{
						PersistentDataManager.SetFTUEState(FTUEStates.FTUE_COMPLETE);
					}
					else if (ExpManager.Level == 2)
					{
						if (!m_FTUEDelayTimers.IsTimerStarted(DELAY_LEVEL_UP_KEY))
						{
							m_FTUEDelayTimers.StartTimer(DELAY_LEVEL_UP_KEY, DELAY_LEVEL_UP_TIME);
						}

						if (m_FTUEDelayTimers.IsTimerExpired(DELAY_LEVEL_UP_KEY))
						{
							// Stops auto-spin so that spins don't continue behind the charm offer.
							AutospinMenu.AutoSpinning = false;

							if (m_goFTUEGetCharm == null)
							{	
								m_goFTUEGetCharm = Instantiate(FTUEGetCharm) as GameObject;

								m_goFTUEGetCharm.transform.SetPosZ(-600f);
								
								m_FTUEGetCharmInput = m_goFTUEGetCharm.GetComponent<FTUEInputCatcher>();
							}	

							// A click fades the offer, opens the IAP collection and moves to
							// USE_CHARM, which waits for the store.
							if (m_FTUEGetCharmInput.UserClicked)
							{
								FadeGameObject(m_goFTUEGetCharm);
								PersistentObjects.Instance.GetIAPDialog().OpenCollection();
								PersistentDataManager.SetFTUEState(FTUEStates.USE_CHARM);
							}
						}
					}
				}
				
				break;
			}

			case FTUEStates.USE_CHARM:
			{
				//	WAIT FOR STORE TO OPEN
				if (!m_FTUEDelayTimers.IsTimerStarted(DELAY_STORE_KEY))
				{
					m_FTUEDelayTimers.StartTimer(DELAY_STORE_KEY, DELAY_STORE_TIME);
					FTUEInputBlocker.SetActive(true);
				}

				if (m_FTUEDelayTimers.IsTimerExpired(DELAY_STORE_KEY))
				{
					FTUEInputBlocker.SetActive(false);

					if (m_goFTUECharmInStore == null)
					{	
						m_goFTUECharmInStore = Instantiate(FTUECharmInStore) as GameObject;

						m_goFTUECharmInStore.transform.SetPosZ(-600f);
						
						m_FTUECharmInStoreInput = m_goFTUECharmInStore.GetComponent<FTUEInputCatcher>();
					}	

					if (m_FTUECharmInStoreInput.UserClicked)
					{
						// SevensSlot is reloaded only if it isn't the current scene. The store
						// dialog is then closed and the clover charm activated before moving on.
						if (Application.loadedLevelName != "SevensSlot")
						{
							PersistentObjects.LoadLevel("SevensSlot");
						}
						PersistentObjects.Instance.GetIAPDialog().HideIAPDialog();
						CharmManager.ActivateCharm("clover", -1);
						FadeGameObject(m_goFTUECharmInStore);
						PersistentDataManager.SetFTUEState(FTUEStates.SECOND_SLOT);
					}
				}

				break;
			}

			case FTUEStates.SECOND_SLOT:
			{
				//	WAIT FOR SECOND SLOT LOAD
				if (Application.loadedLevelName == "SevensSlot")
				{
					if (!m_FTUEDelayTimers.IsTimerStarted(DELAY_SECOND_SLOT_KEY))
					{
						m_FTUEDelayTimers.StartTimer(DELAY_SECOND_SLOT_KEY, DELAY_SECOND_SLOT_TIME);
						FTUEInputBlocker.SetActive(true);
					}

					if (m_FTUEDelayTimers.IsTimerExpired(DELAY_SECOND_SLOT_KEY))
					{
						FTUEInputBlocker.SetActive(false);

						if (m_goFTUECharmExplain == null)
						{	
							m_goFTUECharmExplain = Instantiate(FTUECharmExplain) as GameObject;

							m_goFTUECharmExplain.transform.SetPosZ(-600f);
							
							m_FTUECharmExplainInput = m_goFTUECharmExplain.GetComponent<FTUEInputCatcher>();
						}	

						if (m_FTUECharmExplainInput.UserClicked)
						{
							FadeGameObject(m_goFTUECharmExplain);
							Slot.Instance.spin(false);
							PersistentDataManager.SetFTUEState(FTUEStates.FTUE_COMPLETE);
						}
					}
				}

				break;
			}

			case FTUEStates.FTUE_COMPLETE:
			{
				break;
			}

			case FTUEStates.BIG_SPIN_COMPLETE:
			{ 
				// This re-arms the gate every frame, so any caught input in this state ends the
				// daily spin.
				_bProcessCaughtInput = true;
				break;
			}

			case FTUEStates.UNINITIALIZED:
			default:
			{
				FTUEInputBlocker.SetActive(false);
				break;
			}
		}

		// The fade is frame-based rather than time-based. Alpha drops by 0.1 per frame, so an
		// overlay starting at 1.0 reaches zero in about ten frames and is then deactivated.
		if (m_aaFadingObject != null)
		{
			m_aaFadingObject.MyColor.a -= FADE_RATE;

			if (m_aaFadingObject.MyColor.a <= 0.0f)
			{
				m_aaFadingObject.gameObject.SetActive(false);
				m_aaFadingObject = null;
			}
		}
	}


	/// <summary>
	/// Acts on at most one input per arming. The flag is cleared after any call made while it is
	/// set, even when the state matches no case.
	/// </summary>
	public void InputCaught()
	{		
		if (_bProcessCaughtInput)
		{
			switch (PersistentDataManager.GetFTUEState())
			{
				case FTUEStates.BIG_SPIN_RUNNING:
				{
					DailySpinManager.RequestBeginSpin();
					FadeGameObject(m_goFTUEBigSpin);
					break;
				}

				case FTUEStates.BIG_SPIN_COMPLETE:
				{
					DailySpinManager.RequestEndDailySpin();
					break;
				}
					
				default:
				{
					break;
				}
			}

			_bProcessCaughtInput = false;
		}
	}


	private void FadeGameObject(GameObject thingToFade)
	{
		// An object without a tk2dAnimationAdapter isn't faded and stays visible.
		tk2dAnimationAdapter aa = thingToFade.GetComponent<tk2dAnimationAdapter>();
		if (aa != null)
		{
			if (m_aaFadingObject != null)
			{
				// If a fade is already running, that object is set to zero alpha at once rather
				// than deactivated, and the new object takes over the single fade slot.
				m_aaFadingObject.MyColor.a = 0.0f;
			}

			m_aaFadingObject = aa;
		}
	}


	void OnLevelWasLoaded( int level)
	{
		// Once set, this flag stays true, so later loads of SevensSlot don't reset it.
		if (Application.loadedLevelName == "SevensSlot")
		{
			m_bFirstSlotLoadComplete = true;
		}
	}
}
