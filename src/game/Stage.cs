using System.Collections.Generic;
using UnityEngine;

namespace game {
	/// <summary>
	/// One stage of a CInteractableObject: its price, income, the workers and time its work
	/// takes, and the events of that work.
	/// </summary>
	[System.Serializable]
	public class Stage {
		public string StageName;
		public StagePrice Price = new StagePrice() { Resources = new ResourceList() };
		public StageIncom Incom = new StageIncom() { Resources = new ResourceList() };
		public List<RequiredWorker> RequiredWorkers = new List<RequiredWorker>();
		public float WorkTime;
		public Interaction interaction = new Interaction() { StartInteraction = new Interactable.UnityEventFloat(), EndInteraction = new UnityEngine.Events.UnityEvent() };
	}
}
