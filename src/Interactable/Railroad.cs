/*
 * Builds the railroad at level start by collecting its rail parts and binding every RailObject in
 * the scene to the parts nearest it, one object per part. Trains then ask it for the next
 * reachable station and report arrivals, which it forwards to the station object. Station numbers
 * returned and accepted here are offset from part indices, as traced on those methods.
 */
using System.Collections.Generic;
using UnityEngine;
using game;

namespace Interactable
{
    public class Railroad : MonoBehaviour
    {
        List<RailPart> path = new List<RailPart>();
        List<RailObject> objects = new List<RailObject>();

        /// <summary>
        /// In a level CLevelController starts the railroad; elsewhere (the map) it starts itself.
        /// </summary>
        void Start()
        {
            if (CLevelController.Instance)
                return;
            OnLevelStart();
        }

        public void OnLevelStart()
        {
            Transform partsHolder = transform.Find("PartsHolder");

            path.AddRange(partsHolder.GetComponentsInChildren<RailPart>());

            // Every slot starts with the same default, the first RailObject among the children. A
            // slot is treated as taken when it holds anything else, and a second claim on a taken
            // slot is logged as an error.
            for (int i = 0; i < path.Count; i++)
                objects.Add(GetComponentInChildren<RailObject>());

            // Searches the whole scene, not only this railroad's children.
            RailObject[] railObjects = FindObjectsOfType<RailObject>();

            foreach (var o in railObjects)
            {
                int partIndex = FindNiarestPointIndex(o.transform.position, path);
               
                // Objects with no part within range are not bound.
                if (partIndex < 0)
                    continue;                

                // An object spans ConnectedRailPartConut parts centred on the nearest one. With a
                // count of 3 at index 5 the range is 4..6. An index past either end throws.
                int connectedPartIndex = partIndex - o.ConnectedRailPartConut / 2;
                for (int i = connectedPartIndex, to = connectedPartIndex + o.ConnectedRailPartConut; i < to; i++)
                {
                    if (objects[i] != GetComponentInChildren<RailObject>())
                        Debug.LogErrorFormat("Объект '{0}' и '{1}' привязываются к одному узлу железной дороги.", o, objects[i]);

                    o.AttachToRail(path[i]);
                    objects[i] = o;
                }
            }
        }        

        public int GetPathEndIndex()
        {
            return path.Count - 2;
        }

        internal void TrainAchievStation(int stationIndex, Train train)
        {
            stationIndex--; //отсчёт точек начинается с 1, поэтому нужно начинать массив с 0

            // With GetNextAchievableStation, a STATION_SHORT at part 4 is reported as 5 and lands
            // here as 4. A STATION at part 4 is reported as 6 and lands as 5; unless part 5 is
            // itself a station, the train goes to part 4.
            if (objects[stationIndex].State == E_RAIL_OBJECT_STATE.STATION
                || objects[stationIndex].State == E_RAIL_OBJECT_STATE.STATION_SHORT)
            {
                objects[stationIndex].TrainArrived(train);
            }
            else 
            {
                objects[stationIndex-1].TrainArrived(train);
            }
        }

        int FindNiarestPointIndex(Vector3 position, List<RailPart> path) { 

            // Compares squared 2D distances, so a part counts only when it is closer than about
            // 1.41 units; on ties the earlier part wins.
            float maxDistance = 2f;
            int resultRailPartIndex = -1;
            float distanceBetween = float.MaxValue;

            for (int i = 0; i < path.Count; i++)
	        {
                float littleDistanceBetween = ((Vector2)(path[i].Center - position)).SqrMagnitude();
                          
		        if (distanceBetween > littleDistanceBetween && littleDistanceBetween < maxDistance)
                {
                    resultRailPartIndex = i;
                    distanceBetween = littleDistanceBetween;
                }
	        }

            return resultRailPartIndex;
        }
        
        void Update()
        {
        }

        public int GetNextAchievableStation(int startIndex)
        {
            // A BLOCK ahead of any station ends the search with -1, as does reaching the end.
            for (int i = startIndex + 1; i < path.Count; ++i)
            {
                if (objects[i].State == E_RAIL_OBJECT_STATE.BLOCK)
                    return -1;
                if (objects[i].State == E_RAIL_OBJECT_STATE.STATION_SHORT)
                    return i + 1;
                if (objects[i].State == E_RAIL_OBJECT_STATE.STATION)
                    return i + 2;
            }

            return -1;
        }

        public float GetSpeedByPoint (int index) {
            return 1f;
        }

        public RailPart GetPart(int index) {
            // Negative indices give the first part; indices past the end are not clamped.
            if (index < 0)
                return path[0];
            return path[index];      
        } 
    }
}
