/*
 * Sprite-based progress bar that widens a SpriteRenderer from zero to the width read in Start.
 * StartFilling runs a timed fill over the given seconds, advanced in Update. SetFilling shows a
 * fixed fraction and pauses. Either way the object deactivates once full.
 */
using UnityEngine;
namespace game
{
    //класс для заполнения картинки(прогрессбар)
    public class CTimeBar : MonoBehaviour
    {
        private SpriteRenderer image;     //картинка
        private float fillingTime;        //длина заполнения
        private float timePassed;         //время до текущего заполнения
        /// <summary>
        /// Width captured at Start; every fill is a fraction of it.
        /// </summary>
        private float fullWidth;
        private bool isPause = true;
        protected void Start()
        {
            image = gameObject.GetComponent<SpriteRenderer>();
            fullWidth = image.size.x;
            gameObject.SetActive(false);
        }


        //установка картинки в текущее состояние заполнения
        public void SetFilling(float t)
        {
            // A fillingTime of 1 makes t a direct fraction: 0.25 draws a quarter width, and 1 or
            // more hides the bar.
            fillingTime = 1;
            timePassed = t;
            gameObject.SetActive(true);
            isPause = true;

            if (timePassed >= fillingTime)
            {
                gameObject.SetActive(false);
                timePassed = fillingTime;
            }
            SetImageFilling(timePassed / fillingTime);
        }

        /// <summary>
        /// Virtual so a subclass can present the fraction some other way.
        /// </summary>
        protected virtual void SetImageFilling(float f)
        {
            image.size = new Vector2(fullWidth * f, image.size.y);
        }
        //запуск заполнения картинки
        public void StartFilling(float time)
        {
            fillingTime = time;
            timePassed = 0;
            gameObject.SetActive(true);
            isPause = false;
        }

        void Update()
        {
            // Advances only while not paused: with fillingTime 2, the fraction reaches 1 after two
            // seconds and the bar hides.
            if (image.enabled && !isPause)
            {
                timePassed = timePassed + Time.deltaTime;
                if (timePassed >= fillingTime)
                {
                    gameObject.SetActive(false);
                    timePassed = fillingTime;
                }
                SetImageFilling(timePassed / fillingTime);
            }
        }
    }
}
