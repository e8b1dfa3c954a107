/*
 * Sets a map rail object's state from profile medal properties for its own level and the next one,
 * and frees its rail parts once the object's stages complete.
 */
using System.Collections.Generic;
using UnityEngine;
using game;

namespace Interactable
{
    public class MapRailObject : RailObject
    {
        string namePrefix = "level";

        internal override void AttachToRail(RailPart railPart)
        {
            ConnectedRailParts.Add(railPart);

            // The name must be the prefix, one separator character, then an integer. For a name
            // such as level_3, six characters are removed, leaving 3; any other shape makes
            // int.Parse throw.
            int levelIndex = int.Parse(base.name.Remove(0, namePrefix.Length + 1));

            bool isMedal = game.CProfileManager.getProperty(namePrefix + levelIndex + "_medal") > 0;
            bool isNextMedal = game.CProfileManager.getProperty(namePrefix + (levelIndex + 1) + "_medal") > 0;

            if (isMedal)
            {
                if (isNextMedal)
                    state = E_RAIL_OBJECT_STATE.FREE;
                else
                    state = E_RAIL_OBJECT_STATE.STATION_SHORT;
            }
            else
            {
                // A level without a medal blocks the line and hides its rail part.
                state = E_RAIL_OBJECT_STATE.BLOCK;
                railPart.gameObject.SetActive(false);
            }
        }

        internal virtual void OnObjectStagesComplete(EventInfo info)
        {
            state = E_RAIL_OBJECT_STATE.FREE;
            foreach (var rp in ConnectedRailParts)
                rp.SetState(ResourceList.EmptyResourceList);
        }
	}
}
