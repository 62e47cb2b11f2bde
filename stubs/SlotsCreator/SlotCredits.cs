// Stand-in for the Slots Creator asset's SlotCredits: the player's credits (one shared balance, which the game's
// static depositCredits adds to; the game may hand it its own store of them) and a slot's bet, bet per line × lines
// played, kept inside its bounds.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SlotCredits
{
	static long s_Credits;

	// Where the game keeps the player's credits, when it keeps them itself (as the project's copy of the asset does):
	// read, and changed by an amount. Unset, the credits are the balance kept here.
	public static Func<long> creditsSource;
	public static Action<long> creditsChange;

	// The player's credits (never below 0).
	public static long credits
	{
		get => creditsSource != null ? creditsSource() : s_Credits;
		set
		{
			value = Math.Max(0L, value);
			if (creditsChange != null) creditsChange(value - credits);
			else s_Credits = value;
		}
	}

	public static void depositCredits(int amount) => credits += amount;

	internal Slot m_Slot;
	int m_BetIndex;
	int m_LinesPlayed = int.MaxValue;

	Slot slot => m_Slot != null ? m_Slot : Slot.Instance;
	List<SlotBetPerLine> Bets => slot != null ? slot.betsPerLine : null;
	int BetCount => Bets?.Count ?? 0;
	int LineCount => slot != null && slot.lines != null ? slot.lines.Count : 0;
	int BetIndex => BetCount == 0 ? 0 : Math.Clamp(m_BetIndex, 0, BetCount - 1);
	// The bet cannot change while the reels turn.
	bool Locked => slot != null && (slot.state == SlotState.spinning || slot.state == SlotState.snapping);

	// The bet per line, one of the slot's betsPerLine (1 if it has none).
	internal int betPerLine => BetCount == 0 ? 1 : Bets[BetIndex]?.value ?? 0;

	// The lines played, 1 to the slot's number of paylines (all of them at first).
	internal int linesPlayed => LineCount == 0 ? 0 : Math.Clamp(m_LinesPlayed, 1, LineCount);

	public int totalCredits() => (int)Math.Min(int.MaxValue, credits);

	public int totalBet() => betPerLine * linesPlayed;

	// The largest total bet: the largest bet per line on every payline.
	public int GetMaxBet()
	{
		int max = BetCount == 0 ? 1 : 0;
		for (int i = 0; i < BetCount; i++) max = Math.Max(max, Bets[i]?.value ?? 0);
		return max * LineCount;
	}

	// Whether the credits cover the total bet.
	public bool validBet() => totalBet() <= credits;

	public void betMax()
	{
		if (Locked) return;
		int bet = betPerLine, lines = linesPlayed;
		m_BetIndex = Math.Max(0, BetCount - 1);
		m_LinesPlayed = LineCount;
		if (betPerLine != bet) Slot.BetPerLineChanged(true, betPerLine);
		if (linesPlayed != lines) Slot.LinesPlayedChanged(true, linesPlayed);
	}

	public void incBetPerLine()
	{
		if (Locked || BetIndex + 1 >= BetCount) return;
		m_BetIndex = BetIndex + 1;
		Slot.BetPerLineChanged(true, betPerLine);
	}

	public void decBetPerLine()
	{
		if (Locked || BetIndex == 0) return;
		m_BetIndex = BetIndex - 1;
		Slot.BetPerLineChanged(false, betPerLine);
	}

	public void incLinesPlayed()
	{
		if (Locked || linesPlayed >= LineCount) return;
		m_LinesPlayed = linesPlayed + 1;
		Slot.LinesPlayedChanged(true, linesPlayed);
	}

	public void decLinesPlayed()
	{
		if (Locked || linesPlayed <= 1) return;
		m_LinesPlayed = linesPlayed - 1;
		Slot.LinesPlayedChanged(false, linesPlayed);
	}
}

// One of the bets per line a slot allows (Slot.betsPerLine[i].value); an int converts to it.
[Serializable]
public class SlotBetPerLine
{
	public int value;

	public static implicit operator SlotBetPerLine(int value) => new SlotBetPerLine { value = value };
}
