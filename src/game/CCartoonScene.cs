/*
 * Plays a slideshow. Each entry of strings is a text key, shown translated under the child object
 * with the same index. A slide advances after single_string_time seconds or when the left mouse
 * button is released, and isSoftMusic picks soft music per slide, defaulting to true past its end.
 * After the last slide it either activates NextCartoon and deactivates itself, or moves to the
 * scene named in the profile under "AfterCartooneScene". isNextSceneActive makes that transition
 * happen once.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace game
{
    public class CCartoonScene : MonoBehaviour
    {
        private string next_scene;
        private Text outText;
        public List<string> strings;
        public float single_string_time = 10f;
        public List<bool> isSoftMusic = new List<bool>();
        private List<GameObject> scenes = new List<GameObject>();
        private int current_string;
        private float timer;
        public CCartoonScene NextCartoon;
        private bool isNextSceneActive = false;


        void Start()
        {
            next_scene = CProfileManager.GetString("AfterCartooneScene", "");
            translateStrings();
            outText = transform.parent.Find("Text").GetComponent<Text>();
            // Child i belongs to string i, so the transform needs at least strings.Count children.
            for (int i = 0; i < strings.Count; i++)
            {
                scenes.Add(transform.GetChild(i).gameObject);
                scenes[i].SetActive(false);
            }
            if (strings.Count > 0)
            {
                current_string = 0;
                outText.text = strings[current_string];
                scenes[current_string].SetActive(true);
                timer = 0f;
                Debug.Log("Start music");
                if(isSoftMusic.Count > 0)
                {
                    CSoundManager.StartCartuneSoftPlay(isSoftMusic[0]);
                }


            }
            
        }
        private void translateStrings()
        {
            for (int i = 0; i < strings.Count; i++)
            {
                strings[i] = TextReplaceController.GetTextByKey(strings[i]);
            }
        }

        void Update ()
        {
            timer += Time.deltaTime;
            // timer is reset for each new slide, but not after the last one. Past the end,
            // nextScene is called every frame.
            if ((timer >= single_string_time)||(Input.GetMouseButtonUp(0)))
            {
                nextScene();
            }
        }

        public void showNextScene()
        {
            outText.text = "";
            if (!gameObject.activeSelf)
                return;
            // Stops the repeated end-of-slideshow calls from Update from starting the transition
            // again.
            if (isNextSceneActive)
                return;

            isNextSceneActive = true;
            if (NextCartoon)
            {
                showNextCartoon();
            }
            else
            {
                CSceneManager.Instance.moveToScene(next_scene, false);
            }
            
        }

        void showNextCartoon()
        {
            if (NextCartoon)
            {
                NextCartoon.gameObject.SetActive(true);
                // Deactivating this object stops its Update; NextCartoon runs its own Start when
                // first activated.
                gameObject.SetActive(false);
            }
        }

        public void nextScene()
        {
            current_string += 1;
            bool isSoft = true;

            // Example: with isSoftMusic = [true, false], slide 1 uses false, and slide 2 falls
            // back to true.
            if (current_string < isSoftMusic.Count)
            {
                isSoft = isSoftMusic[current_string];

            }
            CSoundManager.SetCartuneSoftPlay(isSoft);
            if (current_string >= strings.Count)
            {
                showNextScene();
            }else
            {
                // Earlier slide objects are not deactivated, so slides stack on top of each other.
                scenes[current_string].SetActive(true);
                outText.text = strings[current_string];
                timer = 0f;            
            }
        }

    }
}
