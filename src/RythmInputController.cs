/*
 * Touch input with two on-screen buttons. enable builds the controller and fetches the LeftButton
 * and RightButton joysticks, which Button, ButtonDown and ButtonUp then query, and disable tears
 * the controller down. Any button type other than Left or Right reads as not pressed.
 */
using Nortetec.Controller;

public class RythmInputController : TouchInputProcessAbstract
{
	public Joystick3 rightButton;
	public Joystick3 leftButton;

	public override void disable ()
	{
		destroyController();
	}
	
	public override void enable ()
	{
		buildController();
		// Overwrites any buttons assigned in the inspector with the ones found by name.
		rightButton = controller.getController("RightButton");
		leftButton = controller.getController("LeftButton");
	}
	
	public override bool Button (InputProcess.ButtonType b)
	{
		switch (b) {
			case InputProcess.ButtonType.Left :
				return leftButton.IsFingerDown();
			case InputProcess.ButtonType.Right :
				return rightButton.IsFingerDown();
			default :
				return false;
		}
	}
	
	public override bool ButtonDown (InputProcess.ButtonType b)
	{
		switch (b) {
			case InputProcess.ButtonType.Left :
				return leftButton.IsFingerJustDown();
			case InputProcess.ButtonType.Right :
				return rightButton.IsFingerJustDown();
			default :
				return false;
		}
	}
	
	public override bool ButtonUp (InputProcess.ButtonType b)
	{
		switch (b) {
			case InputProcess.ButtonType.Left :
				return leftButton.IsFingerJustUp();
			case InputProcess.ButtonType.Right :
				return rightButton.IsFingerJustUp();
			default :
				return false;
		}
	}
}
