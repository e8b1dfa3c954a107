/*
 * A road graph node: its world position, its index, a two-way neighbour list, the objects standing
 * on it and a step marker it shows on demand. CWaypoints writes weight and search_parent during
 * its searches, and danger is read from the DangerWeight of the objects added and removed here.
 */
using Interactable;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    public class Point
    {
        public Vector3 position;
        public int point_number;
        public int weight;
        public Point search_parent;
        public List<Point> neighbours;
        public string property;
        public List<InteractableObject> objects { get; private set; }
        public bool IsDangerous
        {
            get
            {
                // Dangerous when any object has a positive DangerWeight; Danger instead sums all
                // weights, so objects weighing 2 and 0 give 2.
                return objects.Find(uObj => uObj.DangerWeight > 0) != null;
            }
        }
        public int Danger
        {
            get
            {
                return objects.Sum(obj => obj.DangerWeight);
            }
        }

        private readonly GameObject step;
        public Point(Vector3 pos, int number, string prop, GameObject _step)
        {
            position = pos;
            point_number = number;
            weight = 0;
            search_parent = null;
            neighbours = new List<Point>();
            property = prop;

            objects = new List<InteractableObject>();

            step = _step;
            step.transform.position = pos;
            // The marker stays hidden until ShowStep.
            step.SetActive(false);
        }

        public bool IsListNode()
        {
            return neighbours.Count <= 1;
        }

        public override string ToString()
        {
            return point_number.ToString() + " w: " + weight.ToString();
        }

        public Point AddObject(InteractableObject obj)
        {
            objects.Add(obj);
            return this;
        }

        public Point RemoveObject(InteractableObject obj)
        {
            objects.Remove(obj);
            return this;
        }

        public void ShowStep(Vector2 to, int i)
        {
            // Switching it off first lets a step that is already showing be enabled again.
            step.SetActive(false);
            step.SetActive(true);
            // Alternate steps are mirrored by index parity.
            step.GetComponentInChildren<SpriteRenderer>().flipX = i % 2 == 0;
            step.transform.LookAt(to, Vector3.back);
        }

        public bool IsLadderUpPoint()
        {
            // An exact match, whereas CWaypoints finds ladder points by substring.
            return property == "isLadderUp";
        }
    }
}
