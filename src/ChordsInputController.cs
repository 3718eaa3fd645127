/*
 * Touch input for chord play. enable builds the controller, maps F1 to F12 onto the twelve
 * joysticks named C through B, and relabels them for the saved note naming. Button queries and the
 * red and green marks then go through that map, so enable must run before any of them. A button
 * type outside F1 to F12 is not a key, and the Dictionary indexer throws for it.
 */
using UnityEngine;
using Nortetec.Controller;
using System.Collections.Generic;

public class ChordsInputController : TouchInputProcessAbstract
{
	private Dictionary< InputProcess.ButtonType, Joystick3 > dict = new Dictionary< InputProcess.ButtonType, Joystick3 >();
	
	
	public override void disable ()
	{
		destroyController();
	}
	
	public override void enable ()
	{
		buildController();
		dict[InputProcess.ButtonType.F1] = controller.getController("C");
		dict[InputProcess.ButtonType.F2] = controller.getController("CS");
		dict[InputProcess.ButtonType.F3] = controller.getController("D");
		dict[InputProcess.ButtonType.F4] = controller.getController("DS");
		dict[InputProcess.ButtonType.F5] = controller.getController("E");
		dict[InputProcess.ButtonType.F6] = controller.getController("F");
		dict[InputProcess.ButtonType.F7] = controller.getController("FS");
		dict[InputProcess.ButtonType.F8] = controller.getController("G");
		dict[InputProcess.ButtonType.F9] = controller.getController("GS");
		dict[InputProcess.ButtonType.F10] = controller.getController("A");
		dict[InputProcess.ButtonType.F11] = controller.getController("AS");
		dict[InputProcess.ButtonType.F12] = controller.getController("B");

        // Each label is translated and its font sized at 3.5% of screen width; for example, 1280
        // px gives 44.8, truncated to 44.
        foreach (Joystick3 joy in dict.Values)
        {
            GUIText text = joy.gameObject.GetComponentInChildren<GUIText>();
            text.text = ChordsNoteTranslation.Translate(text.text);
            text.fontSize = (int)(0.035f * Screen.width);
        }
	}
	
	public override bool Button (InputProcess.ButtonType b)
	{
		return dict[b].IsFingerDown();
	}
	
	public override bool ButtonDown (InputProcess.ButtonType b)
	{
		return dict[b].IsFingerJustDown();
	}
	
	public override bool ButtonUp (InputProcess.ButtonType b)
	{
		return dict[b].IsFingerJustUp();
	}

    public void MarkRed(InputProcess.ButtonType b)
    {
        // Sets the color on the joystick's GUI element; ResetMarks puts every joystick back
        // through ResetColor.
        dict[b].gui.color = new Color(1, 0, 0, 1f); ;
    }

    public void MarkGreen(InputProcess.ButtonType b)
    {
        dict[b].gui.color = new Color(0, 1, 0, 1f); ;
    }

    public void ResetMarks()
    {
        foreach (Joystick3 j3 in dict.Values)
        {
            j3.ResetColor();
        }
    }
}
