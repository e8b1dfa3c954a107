using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace game
{	
	/// <summary>
	/// In game timer
	/// </summary>
	public class CLevelTiming : MonoBehaviour
	{
		private float[] timers = new float[3];

		private float gameCurrentTimer;

		public Image[] medalImages;

		/// <summary>
		/// изображение заморозки на экране
		/// </summary>
		public Image freezeImage; 
		public Animator snowParticle;
		public Animator[] medalAnimator;

		// обычный - медленный, хардкорные - пожетче
		private bool isRelaxMode;

		public float game_main_timer { get; private set;}
		public float externalChangedTime { get; private set;} // время добавленное или отнятое при помощи заморозки или времени
		public int medal { get; private set;}
		
		public static CLevelTiming Instance { get; private set;}


		public AudioClip Timeout;   
		private AudioSource audioSource;

		void OnEnable()
		{
			Instance = this;
		}
		
		void Start()
		{
			medal = 3;

			audioSource = gameObject.AddComponent< AudioSource >();

			externalChangedTime = 0;
			// timers[i] is the limit for losing medal i+1. They are used from the top down: index
			// 2, then 1, then 0.
			timers[0] = 60f; // секунды медальки 1 
			timers[1] = 80f; // секунды медальки 2 
			timers[2] = CLevelConfig.Gold_time; // секунды медальки 3 
			
			isRelaxMode = CProfileManager.isExist() ? CProfileManager.CurrentProfileDifficulty == DIFFICULTY_NAMES.EASY : false;

			StartCoroutine(DelayedStart());

			if (!isRelaxMode) return;

			// In relax mode the medal UI children are hidden.
			for(int i = 0; i < transform.childCount; i++)
				transform.GetChild(i).gameObject.SetActive(false);
		}

        IEnumerator DelayedStart()
        {
			// The timer stays off until the game is unpaused and the player first clicks.
			this.enabled = false;
			Debug.Log("_______________Time Off");
			yield return null;
			yield return null; // как то пока грешно переключился бонус, добавил второй кадр
			while(Time.timeScale <= 0 || !Input.GetMouseButtonDown(0))
				yield return null;

			Debug.Log("_______________Time On");
			this.enabled = true;
        }

        public void StopTimer()
        {
            // Reuses the relax flag, so the medal countdown stops while total time keeps counting.
            isRelaxMode = true;
        }

		void Update ()
		{
			game_main_timer += Time.deltaTime;			

			if (isRelaxMode) return;

			gameCurrentTimer += Time.deltaTime;
			// While medal is 3, the countdown uses timers[2]. Once medal is 0, nothing more is
			// lost.
			var timeToTribute = medal - 1;
			if (timeToTribute < 0) 
				return;
			var alltime = timers[timeToTribute];
			var medalFillAmount = (alltime - gameCurrentTimer) / alltime;
			// The fill only ever goes down, so adding time cannot refill the medal visually.
			if(medalImages[timeToTribute].fillAmount > medalFillAmount)
				medalImages[timeToTribute].fillAmount = medalFillAmount;

			if (medalFillAmount <= 0) 
			{
				// визуальное и звуковое открепление медальки по прошествии времени
                CSoundManager.StartSound(this, audioSource, Timeout, 0);
                medalImages[timeToTribute].gameObject.SetActive(false);
				if (medalAnimator[timeToTribute])
					medalAnimator[timeToTribute].enabled = true;
                medal--;
				// The next medal's countdown starts from zero, and any leftover overshoot is
				// dropped.
				gameCurrentTimer = 0;
			}
		}
		
		// отнимание и добавление времени со стороны игрока
		public void ChangeCurentTimer(float delta)
		{
			// A negative delta makes the medal last longer, because gameCurrentTimer counts time
			// already used.
			gameCurrentTimer += delta;
			externalChangedTime += delta; // учитывается в итоговом времени уровня

			if (delta < 0)// прибавка времени не должна приводить к заморозке
				StartCoroutine (setFreezePause (10));
		}

		/// <summary>
		/// выпадание от отнятия времени
		/// </summary>
		public IEnumerator setFreezePause(float delta)
		{
			var _color = freezeImage.color;
			snowParticle.SetBool("isWorking",true);
			for(float f = 0;f<=1; f+=Time.deltaTime)
			{
				_color.a = f;
				freezeImage.color = _color;
				yield return null;
			}

			// The fade-in lasts about 1 s and the fade-out too, so the whole pause lasts about
			// delta seconds.
			yield return new WaitForSeconds(delta - 2);
			snowParticle.SetBool("isWorking",false);
			for(float f = 1;f>=0; f-=Time.deltaTime)
			{
				_color.a = f;
				freezeImage.color = _color;
				yield return null;
			}
		}
	}
}
