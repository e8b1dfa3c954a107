/*
 * Worker contract: exposes its people type, plays a timed work animation and stops working.
 */
namespace game {
	public interface IUniversalWorker {
		E_PEOPLE_TYPE worker_type { get; }
		void SetWorkAnimation(string animationName, float animationTime);
		void StopWorking(Interactable.WorkerController obj, bool isFirst = true);
	}
}
