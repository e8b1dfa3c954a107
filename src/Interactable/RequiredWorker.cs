/*
 * Pairs a needed worker type with an animation name; the assigned Worker is never serialized.
 */
using UnityEngine;
using game;

namespace Interactable {
	[System.Serializable]
	public struct RequiredWorker {
		public E_PEOPLE_TYPE workerType;
		public string Animation;
		[System.NonSerialized]
		public IUniversalWorker Worker;
	}
}
