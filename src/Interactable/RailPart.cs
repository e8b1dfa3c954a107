/*
 * One rail segment: it holds its entry and exit directions, its travel length, and four visual
 * layers that SetState switches to show which of the first four base resources a list still
 * contains.
 */
using UnityEngine;
using game;

namespace Interactable
{
	public class RailPart : MonoBehaviour
	{
		private enum EImageHolderStates
		{
			OK,
			DAMAGED,
			UNASSEMBLED,
			EMPTY
		}
		
		[SerializeField] private RailroadBuilder.Direction startDirection, endDirection;

		//имеет разные значения для обычного куска рельс и для длинного
		private float length;

		private GameObject Bushes;
		private CImageHolder Rail, Sleepers;
		private GameObject Caps;
        public Vector3 Center;        

		/// <summary>
		/// A positive d means travelling forwards and gets the exit direction; zero or negative
		/// gets the entry direction.
		/// </summary>
		public RailroadBuilder.Direction GetDirection(int d)
		{
			return (d > 0) ? endDirection : startDirection;
		}
        
        public void SetState(ResourceList res)
        {
            if(res == null)
                return;
            
            // An empty list resets every layer; the checks below then find no keys and leave them
            // reset.
            if (res == ResourceList.EmptyResourceList)
            {
                Bushes.SetActive(false);
                Rail.SetSpriteBy(0);
                Sleepers.SetSpriteBy(0);
                Caps.SetActive(false);
            }

            bool bushes  = res.ContainsKey(ResourceList.BaseResources[0]);
            bool rail    = res.ContainsKey(ResourceList.BaseResources[1]);
            bool sleepers= res.ContainsKey(ResourceList.BaseResources[2]);
            bool caps    = res.ContainsKey(ResourceList.BaseResources[3]);

            Bushes.SetActive(bushes); 
            Caps.SetActive(caps);

            // Caps move both sprite sequences to index 3, and each present rail or sleepers
            // resource then steps one sprite further. So caps plus rail puts Rail one past 3 while
            // Sleepers stays at 3.
            int baseState = caps ? 3 : 0;
            Rail.SetSpriteBy(baseState);
            if (rail) 
                Rail.NextSprite();

            Sleepers.SetSpriteBy(baseState);
            if (sleepers)
                Sleepers.NextSprite();
        }

        public void SetState(bool isGold)
        {
            gameObject.SetActive(isGold);
        }

        internal float GetLength()
        {
            return length;
        }

        void Awake()
		{
			// Turning pieces use a fixed length. Straight ones measure to their child named next,
			// with z derived from y as elsewhere, so depth counts in the length.
			if (startDirection != endDirection)
            {
                length = 1.2990487f;
            }
            else
            {
                Vector3 d = transform.Find("next").position - transform.position;
                d.z = d.y * CommonIncludes.PlaneAngle;

                length = d.magnitude;
            }
            
            Transform image=transform.Find("image");
            Bushes=image.Find("Bushes").gameObject;
            Rail = image.Find("Rail").GetComponent<CImageHolder>();
            Sleepers = image.Find("Sleepers").GetComponent<CImageHolder>();
            Caps = image.Find("Caps").gameObject;
            
            // Must come after the layer lookups, which SetState uses.
            SetState(ResourceList.EmptyResourceList);            
            
            // Only x and y are taken; Railroad drops z when it measures distance to a centre.
            Center.x = image.position.x;
            Center.y = image.position.y;
        }
    }
}
