/*
 * Turns on-screen touch controls into button queries. enable builds the controller and looks up
 * the "joystick", "fire1" and "fire2" controls, and it must run before any query because those
 * fields stay null until then. The joystick's dominant axis gives the direction.
 */
using UnityEngine;

public class TouchInputProcess : Nortetec.Controller.TouchInputProcessAbstract {

	Joystick3 altButton;
	Joystick3 fireButton;
	Joystick3 joystick;
	public override void disable(){
		destroyController();
	}
	
	/// <summary>
	/// These names must match ScreenController entries in the prefab, because getController returns
	/// null for a name it does not find.
	/// </summary>
	public override void enable(){
		buildController ();
		altButton = controller.getController ("fire2");
		fireButton = controller.getController ("fire1");
		joystick = controller.getController ("joystick");


	}

	public override bool Button(Nortetec.Controller.InputProcess.ButtonType b){
		switch (b) {
		case Nortetec.Controller.InputProcess.ButtonType.Left:
			return left();
		case Nortetec.Controller.InputProcess.ButtonType.Right:
			return right();			
		case Nortetec.Controller.InputProcess.ButtonType.Up:
			return up();	
		case Nortetec.Controller.InputProcess.ButtonType.Down:
			return down();
		case Nortetec.Controller.InputProcess.ButtonType.Fire:
			return fireButton.IsFingerDown();						
		case Nortetec.Controller.InputProcess.ButtonType.Alt:
			return altButton.IsFingerDown();						
		default:return false;
		
		}
	}


	/// <summary>
	/// A direction counts only on the frame the joystick's finger first lands, and only if the
	/// stick already points that way on that frame.
	/// </summary>
	public override bool ButtonDown(Nortetec.Controller.InputProcess.ButtonType b){
		switch (b) {
		case Nortetec.Controller.InputProcess.ButtonType.Left:
			return joystick.IsFingerJustDown() && left();
		case Nortetec.Controller.InputProcess.ButtonType.Right:
			return joystick.IsFingerJustDown() && right();			
		case Nortetec.Controller.InputProcess.ButtonType.Up:
			return joystick.IsFingerJustDown() && up();	
		case Nortetec.Controller.InputProcess.ButtonType.Down:
			return joystick.IsFingerJustDown() && down();
		case Nortetec.Controller.InputProcess.ButtonType.Fire:
			return fireButton.IsFingerJustDown();						
		case Nortetec.Controller.InputProcess.ButtonType.Alt:
			return altButton.IsFingerJustDown();						
		default:return false;
		}
	}


	/// <summary>
	/// Mirrors ButtonDown but uses each control's release frame instead of its press frame.
	/// </summary>
	public override bool ButtonUp(Nortetec.Controller.InputProcess.ButtonType b){
		switch (b) {
		case Nortetec.Controller.InputProcess.ButtonType.Left:
			return joystick.IsFingerJustUp() && left();
		case Nortetec.Controller.InputProcess.ButtonType.Right:
			return joystick.IsFingerJustUp() && right();			
		case Nortetec.Controller.InputProcess.ButtonType.Up:
			return joystick.IsFingerJustUp() && up();	
		case Nortetec.Controller.InputProcess.ButtonType.Down:
			return joystick.IsFingerJustUp() && down();	
		case Nortetec.Controller.InputProcess.ButtonType.Fire:
			return fireButton.IsFingerJustUp();						
		case Nortetec.Controller.InputProcess.ButtonType.Alt:
			return altButton.IsFingerJustUp();						
		default:return false;		
		}
	}

	/// <summary>
	/// The horizontal component must dominate. A position of (-0.5, 0.3) reads as left, while
	/// (-0.3, 0.3) is a tie and gives no direction.
	/// </summary>
	bool left(){
		return Mathf.Abs(joystick.position.x) > Mathf.Abs(joystick.position.y) && joystick.position.x < 0;
	}

	bool right(){
		return Mathf.Abs(joystick.position.x) > Mathf.Abs(joystick.position.y) && joystick.position.x > 0;
	}


	/// <summary>
	/// The vertical component must dominate, so a position of (0.2, 0.6) reads as up.
	/// </summary>
	bool up(){
		return Mathf.Abs(joystick.position.x) < Mathf.Abs(joystick.position.y) && joystick.position.y > 0;
	}
	
	bool down(){
		return Mathf.Abs(joystick.position.x) < Mathf.Abs(joystick.position.y) && joystick.position.y < 0;
	}
		
	
}
