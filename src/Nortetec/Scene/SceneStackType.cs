/*
 * Contract that applies a scene name to a caller-supplied list of scene names.
 */
using System.Collections;
using System.Collections.Generic;

namespace Nortetec.Scene {
	public interface SceneStackType {
		void Stack(List<string> sceneStack, string scene);
	}
}
