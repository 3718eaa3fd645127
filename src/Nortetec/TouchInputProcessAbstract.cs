/*
 * Base for touch input processes that keep a JoystickController cloned from a prefab.
 * SetControllerPrefab must come before buildController, which instantiates only while no
 * controller exists. destroyController clears the reference so that a later build makes a fresh
 * clone.
 */
using UnityEngine;


namespace Nortetec{
	namespace Controller{
		public abstract class TouchInputProcessAbstract:InputProcess {

			protected JoystickController controllerPrefab;
			protected JoystickController controller;

			public void SetControllerPrefab(JoystickController prefab){
				controllerPrefab = prefab;
			}

			public void destroyController(){
				if(controller != null){
					GameObject.Destroy(controller.gameObject);
					controller = null;
				}
			}

			public void buildController(){
				if(controller == null){
					controller = GameObject.Instantiate( controllerPrefab) as JoystickController;
				}
			}
		}
	}
}
