// Stand-in for the Slots Creator asset's data types: SlotComponents (a slot's refs), SlotWins, and the event data SlotWinData, SlotWinSpin and SlotScatterHitData.
using System;
using System.Collections.Generic;
using UnityEngine;

// What Slot.refs reaches: the slot's credits and bet, and the wins being shown.
[Serializable]
public class SlotComponents
{
	public SlotCredits credits = new SlotCredits();
	public SlotWins wins = new SlotWins();
}

// The wins of the last spin while they are shown.
[Serializable]
public class SlotWins
{
	// The last spin's wins; null once reset.
	public SlotWinSpin current;
	internal int m_Shown;

	// Stops showing the wins (the game calls it with Slot.setState(SlotState.ready) to skip the display).
	public void reset()
	{
		current = null;
		m_Shown++;
	}
}

// One win: a payline (index into Slot.lines; -1 for the scatter win), its symbol, how many, and what it paid.
public class SlotWinData
{
	public int line = -1;
	public int symbol = -1;
	public string symbolName = "";
	public int count;
	public int paid;

	public override string ToString() => (line >= 0 ? "line " + (line + 1) : "scatter") + ": " + count + " x " + symbolName + " pays " + paid;
}

// All the wins of a spin.
public class SlotWinSpin
{
	public List<SlotWinData> wins = new List<SlotWinData>();
	public int totalWon;
	public int totalBet;

	public override string ToString() => "won " + totalWon + " on a bet of " + totalBet + " (" + wins.Count + " wins)";
}

// A scatter symbol that landed (reel from 0, row from 0 at the top, its object under the slot); for an anticipation,
// the reel about to turn longer, row -1, and the last scatter's object.
public class SlotScatterHitData
{
	public int reel;
	public int row;
	public GameObject symbol;
}
