/*
 * Makes an animal roam between random points on the edge of a fixed 20 by 11.2 rectangle centred
 * on the local origin, starting from one such point.
 */
using UnityEngine;
using System;

namespace game
{
    public class BaseBird: BaseAnimal
    {
        void Start()
        {
            transform.localPosition = getRandomPoint(GetRect());
            // Unity calls this Start instead of BaseAnimal's, so the base Start is called
            // explicitly after the bird is placed; it then runs the roaming loop over the
            // rectangle from this GetRect.
            base.Start();
        }

        protected override Rect GetRect()
        {
            return new Rect(-10f, -5.6f, 20f, 11.2f);
        }

        /// <summary>
        /// Picks a uniform point on the rectangle's perimeter. Example: 20 by 11.2 gives a
        /// perimeter of 62.4.
        /// </summary>
        protected override Vector3 getRandomPoint(Rect rectangle)
        {
            // k walks the edges in the order top, right, bottom, left. For example, k = 25 passes
            // the 20-wide top edge and lands 5 up the right edge, at (10, -0.6).
            float k = UnityEngine.Random.Range(0f, (rectangle.width + rectangle.height) * 2);
            if (k < rectangle.width)
                return new Vector3(rectangle.xMin + k, rectangle.yMax);
            k -= rectangle.width;
            if (k < rectangle.height)
                return new Vector3(rectangle.xMax, rectangle.yMin + k);
            k -= rectangle.height;
            if (k < rectangle.width)
                return new Vector3(rectangle.xMin + k, rectangle.yMin);
            k -= rectangle.width;
            return new Vector3(rectangle.xMin, rectangle.yMin + k);
        }
    }
}
