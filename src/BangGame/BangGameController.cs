/*
 * Runs a timed target-shooting mini-game. Start sets up the free-slot table, score and countdown,
 * then pauses the game until Play sets the time scale back to 1. Each Update spawns a wave of
 * Target prefabs on a fixed period and shows a bang effect at every click. Targets share the
 * isFreePosition table with this controller: they hold their slot and hand it back through
 * FreePlace. They also report score and time penalties back here, and this controller forwards
 * them to StarScore and CountDownTimer. When the countdown ends, FinishGame shows the result
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations;
using MiniGame;
using UnityEngine.UI;
using game;

namespace BangGame
{
    public class BangGameController : MonoBehaviour
    {
        public GameObject prefabBang;
        public List<int> Pattern;
        /// <summary>
        /// One flag per entry of Positions, set to true when the slot may take a new target; sized
        /// in Start, so Positions must be filled before then.
        /// </summary>
        bool[] isFreePosition;
		private StarScore score;
        private Text scoreText;
        public List<Target> TargetPrefab;
        int patternIndex = 0;
        public List<Transform> Positions = new List<Transform>();
        public float PatternTime = 2;
        /// <summary>
        /// Starts at 0, so the first wave spawns on the first unpaused frame.
        /// </summary>
        public float PatternTimeLeft { get; private set; }
        Transform TargetsConteiner;
        void Start()
        {
            TargetsConteiner = transform.Find("Targets");
            scoreText = GetComponentInChildren<Text>();
            isFreePosition = new bool[Positions.Count];
            for (int i = 0; i < isFreePosition.Length; i++)
            {
                isFreePosition[i] = true;
            }
            score = gameObject.GetComponentInChildren<StarScore>();
			// Round length in seconds by difficulty: 100 for NORMAL and EASY, 80 for HARD and for
			// any other value.
			float time = 80;			
			switch (CProfileManager.CurrentProfileDifficulty) {
				case DIFFICULTY_NAMES.NORMAL:time = 100; break;
				case DIFFICULTY_NAMES.EASY:	time = 100; break;
				case DIFFICULTY_NAMES.HARD:	time = 80; break;
			}
            GetComponentInChildren<CountDownTimer>().StartTimer(time, FinishGame);
            // The game stays frozen until Play is called, and Update returns early while the time
            // scale is 0.
            Time.timeScale = 0;
        }
        public void Play()
        {
            Time.timeScale = 1;
        }

        public void ChangeTime(float delta)
        {
            GetComponentInChildren<CountDownTimer>().ChangeTime(delta);
        }
        
        void Update()
        {
            if (Time.timeScale <= 0)
                return;            

            if (Input.GetMouseButtonDown(0))
            {
                Vector3 Pos = Input.mousePosition;
                Pos = Camera.main.ScreenToWorldPoint(Pos);
                // Fixed depth for the bang effect, in place of the camera-derived z.
                Pos.z = -15;
                GameObject go = Instantiate(prefabBang, transform);
                go.transform.position = Pos;
                go.SetActive(true);
                // Each click effect removes itself after one second.
                Destroy(go, 1);
            }
            PatternTimeLeft -= Time.deltaTime;
            if (PatternTimeLeft <= 0)
            {
                PatternTimeLeft = PatternTime;
                
                // The free list is built once per wave; getFreeIndex removes each slot it hands
                // out, so two targets of one wave never share a slot, even non-blocking ones.
                List<int> FreeIndex = new List<int>();
                for (int i = 0; i < Positions.Count; i++)
                {
                    if (!isFreePosition[i])
                        continue;
                    FreeIndex.Add(i);
                }

                // Pattern must hold at least one entry. Entries are used in order and wrap back to
                // the first.
                int flowerPattern = Pattern[patternIndex];

                patternIndex++;
                if (patternIndex >= Pattern.Count)
                    patternIndex = 0;
                float pauseBetweenSpawn = 0;
                // The lowest decimal digit picks a 1-based prefab index, and a zero digit or
                // running out of free slots ends the wave. For example, 312 spawns
                // TargetPrefab[1], then [0], then [2].
                while (flowerPattern % 10 > 0 && FreeIndex.Count > 0)
                {
                    Target T = Instantiate(TargetPrefab[(flowerPattern % 10) - 1]);
                    flowerPattern /= 10;

                    int curentIndex = getFreeIndex(FreeIndex);

                    T.transform.position = Positions[curentIndex].position;
                    T.transform.localScale = Positions[curentIndex].localScale;

                    // A non-blocking target leaves its slot marked free, so later waves may place
                    // targets on it too.
                    isFreePosition[curentIndex] &= !T.isBlockPlace;
                    T.ControllerStart(curentIndex, pauseBetweenSpawn);
                    T.transform.SetParent(TargetsConteiner);
                    T.gameObject.SetActive(true);

                    // Each further target of a wave appears 0.1 to 0.2 seconds after the previous
                    // one.
                    pauseBetweenSpawn += Random.Range(0.1f, 0.2f);
                }
            }  
        }

        public void ChangeScore(int delta)
        {
			score.ChangeScore(delta);
		}

        /// <summary>
        /// Called by a blocking target when it leaves its slot, either when clicked or when it
        /// finishes its life.
        /// </summary>
        internal void FreePlace(int placeIndex)
        {
            isFreePosition[placeIndex] = true;
        }
        private int getFreeIndex(List<int> indexes)
        {
            // Returns -1 on an empty list, but the spawn loop only calls this while free slots
            // remain.
            if (indexes.Count <= 0)
                return -1;
            var randomIndex = Random.Range(0, indexes.Count);
            var result = indexes[randomIndex];
            indexes.RemoveAt(randomIndex);
            return result;
        }

        public void FinishGame()
        {
            // Pushes the next wave far beyond any round length, so no new targets appear once the
            // result panel is up.
            PatternTimeLeft = 100000;
            var panel=transform.Find("Minigame_Interface").Find("level_result_panel").GetComponent<ResultPanel>();
            panel.show();
        }
    }
}
