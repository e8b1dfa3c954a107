/*
 * Worker requirement of a type and an animation name; Worker is set at runtime and not serialized.
 */
using UnityEngine;

namespace game {
	[System.Serializable]
	public struct RequiredWorker {
		public E_PEOPLE_TYPE workerType;
		public string Animation;
		[System.NonSerialized]
		public IUniversalWorker Worker;
	}
}
