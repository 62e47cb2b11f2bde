// Stand-in for the Slots Creator asset's Slot: a small working slot machine (random reel stops, reels landing one by
// one over simulated time, scatter anticipation, line and scatter wins, a cycling win display) with the static events,
// states and members the game's older slot HUD uses.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum SlotState { ready, spinning, snapping, playingwins }

public class Slot : MonoBehaviour
{
	// Seconds in a day (the game's RebuyManager reads it in a field initializer).
	public const int oneDay = 86400;

	// ---- events (static: every slot raises them; a handler that throws is logged and the others still run) ----

	// Once a frame, from Update.
	public static event Action OnSlotUpdate;
	// Once a frame after Update, in place of the GUI pass the engine stand-in does not have.
	public static event Action<SlotState> OnSlotGUI;
	// The state left and the state entered, on every change.
	public static event Action<SlotState> OnSlotStateChangeFrom;
	public static event Action<SlotState> OnSlotStateChangeTo;
	// A paid spin was asked for with fewer credits than the total bet; nothing spins.
	public static event Action OnSpinInsufficentCredits;
	// The spin started (the bet is taken, the reels are turning); the data is empty.
	public static event Action<SlotWinData> OnSpinBegin;
	// A reel stopped: its number, from 1.
	public static event Action<int> OnReelLand;
	// A scatter symbol landed (reel from 0, row, the symbol's object).
	public static event Action<SlotScatterHitData> OnScatterSymbolHit;
	// Enough scatters have landed that the next reel (data.reel, from 0) may bring a scatter win; it turns longer.
	public static event Action<SlotScatterHitData> OnAnticipationScatterBegin;
	// spin() was called again while the reels turned: the rest of them stop at once.
	public static event Action OnSpinSnap;
	// Each win of the spin (line wins, then the scatter win), as it is found.
	public static event Action<SlotWinData> OnLineWinComputed;
	// All the wins of the spin, and the total won as a whole multiple of the total bet.
	public static event Action<SlotWinSpin, int> OnAllWinsComputed;
	// The number of bonus symbols that landed (raised when there is at least one).
	public static event Action<int> OnBonusWon;
	// Every spin ends with this: total won (already credited) and the total bet the spin was played at.
	public static event Action<int, int> OnSpinDone;
	// After OnSpinDone, when the spin won nothing.
	public static event Action OnSpinDoneNoWins;
	// While the wins are shown, each win in turn; the flag is true during the first pass.
	public static event Action<SlotWinData, bool> OnLineWinDisplayed;
	// Each time every win has been shown once: the pass just finished, from 0.
	public static event Action<int> OnWinDisplayedCycle;
	// The bet per line (or lines played) changed through refs.credits: the new value.
	public static event Action<int> OnIncrementBetPerLine;
	public static event Action<int> OnDecrementBetPerLine;
	public static event Action<int> OnIncrementLinesPlayed;
	public static event Action<int> OnDecrementLinesPlayed;

	// ---- configuration (set by the host like serialized fields, before the first spin) ----

	// The symbols, by index: their names, and their prefabs where the game instantiates them (SlotSymbolContainer).
	public List<string> symbolNames = new List<string> { "Cherry", "Lemon", "Bell", "Bar", "Seven", "Scatter" };
	public List<GameObject> symbolPrefabs = new List<GameObject>();
	// One strip per reel (so their number is the number of reels): symbol indexes, top to bottom, wrapping around.
	public List<int[]> reelStrips = new List<int[]>
	{
		new[] { 0, 1, 2, 0, 3, 1, 5, 0, 2, 1, 4, 0, 1, 3, 2, 1 },
		new[] { 1, 0, 2, 1, 0, 3, 2, 5, 1, 0, 4, 2, 0, 1, 3, 0 },
		new[] { 0, 2, 1, 0, 5, 3, 1, 2, 0, 4, 1, 0, 2, 3, 1, 2 },
		new[] { 2, 1, 0, 3, 1, 0, 2, 1, 5, 0, 4, 1, 2, 0, 3, 1 },
		new[] { 1, 2, 0, 1, 3, 0, 2, 4, 1, 0, 5, 2, 1, 3, 0, 2 },
	};
	// Visible rows on each reel.
	public int rows = 3;
	// The paylines: for each, the row (from 0 at the top) it crosses on each reel.
	public List<int[]> lines = new List<int[]>
	{
		new[] { 1, 1, 1, 1, 1 }, new[] { 0, 0, 0, 0, 0 }, new[] { 2, 2, 2, 2, 2 },
		new[] { 0, 1, 2, 1, 0 }, new[] { 2, 1, 0, 1, 2 }, new[] { 0, 0, 1, 2, 2 },
		new[] { 2, 2, 1, 0, 0 }, new[] { 1, 0, 0, 0, 1 }, new[] { 1, 2, 2, 2, 1 },
	};
	// The paytable, by symbol: pays[n] is what n of it in a row from the left on a line pays, times the bet per line
	// (a count past the end of the array pays the last entry).
	public List<int[]> paytable = new List<int[]>
	{
		new[] { 0, 0, 0, 5, 10, 25 }, new[] { 0, 0, 0, 5, 10, 25 }, new[] { 0, 0, 0, 10, 25, 50 },
		new[] { 0, 0, 0, 20, 50, 100 }, new[] { 0, 0, 0, 50, 100, 250 }, new int[0],
	};
	// The scatter symbol (-1: none) and what n of it anywhere on the reels pays, times the total bet.
	public int scatterSymbol = 5;
	public int[] scatterPays = { 0, 0, 0, 2, 10, 50 };
	// The bonus symbol (-1: none): the number landed is sent with OnBonusWon.
	public int bonusSymbol = -1;
	// The bets per line the player steps through (refs.credits), smallest first.
	public List<SlotBetPerLine> betsPerLine = new List<SlotBetPerLine> { 1, 2, 5, 10, 25, 50 };
	// Timing (fixed), in seconds: until the first reel lands, between reels, added to an anticipated reel, each win shown.
	const float spinTime = 1f;
	const float reelStopInterval = 0.25f;
	const float anticipationTime = 1f;
	const float winDisplayTime = 1f;


	// ---- state ----

	public SlotComponents refs;
	public bool FreeSpinInProgress;
	public SlotState state => m_State;

	SlotState m_State = SlotState.ready;
	int[] m_Stops;
	int m_Landed, m_SpinId, m_Bet, m_BetPerLine, m_LinesPlayed, m_Scatters;
	GameObject m_LastScatter;
	List<GameObject> m_Cells = new List<GameObject>();

	static Slot s_Instance;
	public static Slot Instance
	{
		get
		{
			if (s_Instance == null) s_Instance = FindObjectOfType<Slot>();
			return s_Instance;
		}
	}

	public Slot()
	{
		refs = new SlotComponents();
		refs.credits.m_Slot = this;
	}

	int reelCount => reelStrips.Count;

	// The symbol index showing on a reel (from 0) and row (from 0 at the top), -1 before the first spin.
	int symbolAt(int reel, int row)
	{
		if (m_Stops == null || reel < 0 || reel >= reelCount || reel >= m_Stops.Length || row < 0 || row >= rows) return -1;
		var strip = reelStrips[reel];
		return strip == null || strip.Length == 0 ? -1 : strip[(m_Stops[reel] + row) % strip.Length];
	}

	string symbolName(int symbol) =>
		symbol >= 0 && symbol < symbolNames.Count ? symbolNames[symbol]
		: symbol >= 0 && symbol < symbolPrefabs.Count && symbolPrefabs[symbol] != null ? symbolPrefabs[symbol].name
		: "Symbol " + symbol;

	// ---- messages ----

	void Awake()
	{
		s_Instance = this;
		if (refs == null) refs = new SlotComponents();
		if (refs.credits == null) refs.credits = new SlotCredits();
		if (refs.wins == null) refs.wins = new SlotWins();
		refs.credits.m_Slot = this;
	}

	void OnEnable()
	{
		// A spin or win display cut short by deactivation goes on.
		if (m_State == SlotState.spinning) StartCoroutine(Spinning(m_SpinId));
		else if (m_State == SlotState.playingwins) StartCoroutine(ShowingWins(refs.wins.m_Shown));
	}

	void OnDestroy()
	{
		if (ReferenceEquals(s_Instance, this)) s_Instance = null;
	}

	void Update() => Raise(OnSlotUpdate);

	void LateUpdate() => Raise(OnSlotGUI, m_State);

	// ---- playing ----

	public void setState(SlotState newState)
	{
		if (newState == m_State) return;
		var old = m_State;
		m_State = newState;
		Raise(OnSlotStateChangeFrom, old);
		Raise(OnSlotStateChangeTo, newState);
	}

	// Starts a spin (a free spin takes no bet); while the reels turn, stops them at once.
	public void spin(bool freeSpin = false)
	{
		if (m_State == SlotState.spinning)
		{
			Snap();
			return;
		}
		if (m_State == SlotState.snapping) return;
		if (reelCount == 0)
		{
			Debug.LogError("Slot has no reels");
			return;
		}
		var credits = refs.credits;
		int bet = credits.totalBet();
		if (!freeSpin && SlotCredits.credits < bet)
		{
			Raise(OnSpinInsufficentCredits);
			return;
		}
		if (!freeSpin) SlotCredits.credits -= bet;
		refs.wins.reset();
		m_Bet = bet;
		m_BetPerLine = credits.betPerLine;
		m_LinesPlayed = credits.linesPlayed;
		m_Stops = new int[reelCount];
		for (int i = 0; i < m_Stops.Length; i++)
		{
			var strip = reelStrips[i];
			m_Stops[i] = strip == null || strip.Length == 0 ? 0 : UnityEngine.Random.Range(0, strip.Length);
		}
		m_Landed = 0;
		m_Scatters = 0;
		m_LastScatter = null;
		m_SpinId++;
		setState(SlotState.spinning);
		Raise(OnSpinBegin, new SlotWinData());
		if (isActiveAndEnabled && m_State == SlotState.spinning) StartCoroutine(Spinning(m_SpinId));
	}

	IEnumerator Spinning(int id)
	{
		while (m_Landed < m_Stops.Length)
		{
			int reel = m_Landed;
			float wait = reel == 0 ? spinTime : reelStopInterval;
			if (Anticipating())
			{
				Raise(OnAnticipationScatterBegin, new SlotScatterHitData { reel = reel, row = -1, symbol = m_LastScatter });
				wait += anticipationTime;
			}
			yield return new WaitForSeconds(wait);
			if (id != m_SpinId) yield break;
			Land(reel);
			if (id != m_SpinId) yield break;
		}
		Finish();
	}

	// Whether the scatters landed so far are one short of (or at) a paying count.
	bool Anticipating()
	{
		if (scatterSymbol < 0 || m_Scatters == 0) return false;
		int least = 1;
		while (least < scatterPays.Length && scatterPays[least] <= 0) least++;
		return least < scatterPays.Length && m_Scatters >= least - 1;
	}

	void Snap()
	{
		m_SpinId++;
		setState(SlotState.snapping);
		Raise(OnSpinSnap);
		while (m_Landed < m_Stops.Length) Land(m_Landed);
		Finish();
	}

	void Land(int reel)
	{
		EnsureCells();
		for (int row = 0; row < rows; row++) m_Cells[reel * rows + row].name = symbolName(symbolAt(reel, row));
		m_Landed = reel + 1;
		Raise(OnReelLand, reel + 1);
		for (int row = 0; row < rows; row++)
		{
			if (scatterSymbol < 0 || symbolAt(reel, row) != scatterSymbol) continue;
			m_Scatters++;
			m_LastScatter = m_Cells[reel * rows + row];
			Raise(OnScatterSymbolHit, new SlotScatterHitData { reel = reel, row = row, symbol = m_LastScatter });
		}
	}

	// The reels' objects under the slot, one per visible symbol, named after the symbol showing.
	void EnsureCells()
	{
		if (m_Cells.Count == reelCount * rows && m_Cells.TrueForAll(c => c != null)) return;
		foreach (var cell in m_Cells)
			if (cell != null && cell.transform.parent != null && cell.transform.parent.parent == transform) Destroy(cell.transform.parent.gameObject);
		m_Cells.Clear();
		for (int reel = 0; reel < reelCount; reel++)
		{
			var reelObject = new GameObject("Reel " + (reel + 1));
			reelObject.transform.SetParent(transform, false);
			reelObject.transform.localPosition = new Vector3(reel, 0f, 0f);
			for (int row = 0; row < rows; row++)
			{
				var cell = new GameObject("Symbol");
				cell.transform.SetParent(reelObject.transform, false);
				cell.transform.localPosition = new Vector3(0f, -row, 0f);
				m_Cells.Add(cell);
			}
		}
	}

	void Finish()
	{
		var result = Evaluate();
		foreach (var win in result.wins) Raise(OnLineWinComputed, win);
		Raise(OnAllWinsComputed, result, m_Bet > 0 ? result.totalWon / m_Bet : 0);
		if (result.totalWon > 0) SlotCredits.depositCredits(result.totalWon);
		refs.wins.current = result;
		if (bonusSymbol >= 0)
		{
			int bonuses = Count(bonusSymbol);
			if (bonuses > 0) Raise(OnBonusWon, bonuses);
		}
		setState(result.totalWon > 0 ? SlotState.playingwins : SlotState.ready);
		Raise(OnSpinDone, result.totalWon, m_Bet);
		if (result.totalWon == 0) Raise(OnSpinDoneNoWins);
		if (m_State == SlotState.playingwins && isActiveAndEnabled) StartCoroutine(ShowingWins(refs.wins.m_Shown));
	}

	SlotWinSpin Evaluate()
	{
		var result = new SlotWinSpin { totalBet = m_Bet };
		for (int l = 0; l < m_LinesPlayed && l < lines.Count; l++)
		{
			var line = lines[l];
			if (line == null || line.Length == 0) continue;
			int first = symbolAt(0, line[0]);
			if (first < 0 || first == scatterSymbol || first >= paytable.Count) continue;
			int n = 1;
			while (n < line.Length && symbolAt(n, line[n]) == first) n++;
			int paid = Pay(paytable[first], n) * m_BetPerLine;
			if (paid > 0) result.wins.Add(new SlotWinData { line = l, symbol = first, symbolName = symbolName(first), count = n, paid = paid });
		}
		if (scatterSymbol >= 0)
		{
			int n = Count(scatterSymbol);
			int paid = Pay(scatterPays, n) * m_Bet;
			if (paid > 0) result.wins.Add(new SlotWinData { line = -1, symbol = scatterSymbol, symbolName = symbolName(scatterSymbol), count = n, paid = paid });
		}
		foreach (var win in result.wins) result.totalWon += win.paid;
		return result;
	}

	static int Pay(int[] pays, int n) => pays == null || pays.Length == 0 || n <= 0 ? 0 : pays[Math.Min(n, pays.Length - 1)];

	int Count(int symbol)
	{
		int n = 0;
		for (int reel = 0; reel < reelCount; reel++)
			for (int row = 0; row < rows; row++)
				if (symbolAt(reel, row) == symbol) n++;
		return n;
	}

	// Shows each win in turn for as long as the slot stays in playingwins and the wins are not reset.
	IEnumerator ShowingWins(int shown)
	{
		var wins = refs.wins.current?.wins;
		if (wins == null || wins.Count == 0) yield break;
		for (int cycle = 0; ; cycle++)
		{
			foreach (var win in wins)
			{
				if (m_State != SlotState.playingwins || shown != refs.wins.m_Shown) yield break;
				Raise(OnLineWinDisplayed, win, cycle == 0);
				yield return new WaitForSeconds(winDisplayTime);
			}
			if (m_State != SlotState.playingwins || shown != refs.wins.m_Shown) yield break;
			Raise(OnWinDisplayedCycle, cycle);
		}
	}

	// ---- raising events (for SlotCredits too) ----

	internal static void BetPerLineChanged(bool up, int betPerLine) => Raise(up ? OnIncrementBetPerLine : OnDecrementBetPerLine, betPerLine);
	internal static void LinesPlayedChanged(bool up, int lines) => Raise(up ? OnIncrementLinesPlayed : OnDecrementLinesPlayed, lines);

	static void Raise(Action e)
	{
		if (e == null) return;
		foreach (Action h in e.GetInvocationList()) Engine.Try(h);
	}

	static void Raise<T>(Action<T> e, T a)
	{
		if (e == null) return;
		foreach (Action<T> h in e.GetInvocationList()) Engine.Try(() => h(a));
	}

	static void Raise<T1, T2>(Action<T1, T2> e, T1 a, T2 b)
	{
		if (e == null) return;
		foreach (Action<T1, T2> h in e.GetInvocationList()) Engine.Try(() => h(a, b));
	}
}
