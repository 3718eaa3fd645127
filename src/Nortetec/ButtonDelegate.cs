/*
 * Callback contract that receives the GUIButton that was pressed.
 */
namespace Nortetec {
	public interface ButtonDelegate {
		void Pressed(GUIButton button);
	}
}
