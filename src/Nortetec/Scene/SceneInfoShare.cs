/*
 * Contract that stores a value and returns a value chosen by type parameter.
 */
namespace Nortetec.Scene {
	public interface SceneInfoShare {
		void PutInfo<T>(T info);

		T GetInfo<T>();
	}
}
