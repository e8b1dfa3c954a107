/*
 * Scrolls a ScrollRect while a direction is held. Each direction method sets the direction and
 * restarts the speed ramp, and StopMove ends the motion.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace game
{
    public class MoveImage : MonoBehaviour
    {
        private ScrollRect selfScroll;
        private Vector2 direction;
        private float speed;
        private void Start()
        {
            selfScroll = GetComponent<ScrollRect>();
        }


        public void StopMove()
        {
            // With a zero direction, Update no longer writes a velocity.
            direction = Vector2.zero;
            speed = 0;
        }
        public void LeftMove()
        {

            direction = Vector2.left;
            speed = 0;
        }
        public void RightMove()
        {
            direction = Vector2.right;
            speed = 0;
        }

        public void UpMove()
        {
            direction = Vector2.up;
            speed = 0;
        }

        public void DownMove()
        {
            direction = Vector2.down;
            speed = 0;

        }
        void Update()
        {
            if (direction.sqrMagnitude > 0)
            {
                // Velocity grows against direction by 10 each frame, up to 100.
                speed -= 10f;
                speed = Mathf.Max(speed, -100);
                // The speed is negative, so the velocity points against the chosen direction: at
                // full speed, LeftMove gives (100, 0).
                selfScroll.velocity = speed * direction;
            }
        }
    }
}
