/*
 * Defines a single bubble line option, CheckResources, valued one.
 */
using UnityEngine;

namespace game {
	public enum BubbleLineOptions {
		CheckResources = 1,
	}
}
