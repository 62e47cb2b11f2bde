/*
 * The wheel flipper's contract: collision checks from the wheel's rotation and motion, the
 * spin-in-progress state, and attaching to wedges.
 */
using System.Collections.Generic;

public interface IWheelFlipperMediator {
	void CheckCollision(float curRotation, float motionThisFrame);
	void SetSpinInProgress(bool value);
	void AttatchToWedges(List<BlackjackSpinWheelWedgeMediator> wedges);
}
