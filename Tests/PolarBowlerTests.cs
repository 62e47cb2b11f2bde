/*
 * Each test starts the PolarBowler game fresh through the constructor, drives it with scripted
 * clicks, waits and calls, and then checks which objects are active and where they sit.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	public class PolarBowlerTests : GameTest
	{
		public PolarBowlerTests() => Engine.Start("PolarBowler");

		[Fact]
		public void PaytablePagesCycleOneAtATimeBothWays()
		{
			Run("click HUD/Sidebar/PaytableButton");
			Run("wait 0.1");
			Assert.True(Find("Paytable/Frame/Page1").activeSelf);
			Assert.False(Find("Paytable/Frame/Page2").activeSelf);
			// Previous from the first page wraps round to Page3, and two Next calls then step
			// through Page1 to Page2, so the cycle moves one page at a time in either direction.
			Run("call Paytable PageCycler.Previous");
			Assert.True(Find("Paytable/Frame/Page3").activeSelf);
			Assert.False(Find("Paytable/Frame/Page1").activeSelf);
			Run("call Paytable PageCycler.Next");
			Run("call Paytable PageCycler.Next");
			Assert.True(Find("Paytable/Frame/Page2").activeSelf);
			Assert.False(Find("Paytable/Frame/Page1").activeSelf);
		}

		[Fact]
		public void HudFollowsTheScreenOrientation()
		{
			Run("wait 0.1");
			Assert.True(Find("HUD/Sidebar").activeSelf);
			Assert.Equal(4.5f, Find("HUD/Logo").transform.localPosition.y, 3);
			// The orientation change only takes effect after the wait, when the sidebar hides, the
			// HUD shrinks and the logo rises.
			Screen.orientation = ScreenOrientation.Portrait;
			Run("wait 0.1");
			Assert.False(Find("HUD/Sidebar").activeSelf);
			Assert.Equal(0.75f, Find("HUD").transform.localScale.x, 3);
			Assert.Equal(6f, Find("HUD/Logo").transform.localPosition.y, 3);
		}
	}
}
