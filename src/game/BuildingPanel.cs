using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace game
{
    /// <summary>
    /// Panel of choices: one button per BubbleInfo; pointing at a button shows its bubble and a
    /// click closes the panel and passes the button's index to the user of the panel.
    /// </summary>
    public class BuildingPanel : MonoBehaviour
    {
        public static BuildingPanel Instance { get; private set; }

        /// <summary>
        /// Shown while a choice is open.
        /// </summary>
        public GameObject panel;
        public Transform choicesParent;
        /// <summary>
        /// Prefab of a choice: a Button with its own Image first, then the icon Image, and a Text
        /// for the title.
        /// </summary>
        public Button choicePrefab;

        private IBuildingPanelUser user;

        void Awake()
        {
            Instance = this;
        }

        internal void ShowPanel(List<BubbleInfo> infos, IBuildingPanelUser _user)
        {
            user = _user;
            // Shown first, so the new buttons are active when their parts are looked up.
            panel.SetActive(true);
            for (int i = 0; i < choicesParent.childCount; i++)
            {
                Destroy(choicesParent.GetChild(i).gameObject);
            }

            for (int i = 0; i < infos.Count; i++)
            {
                BubbleInfo info = infos[i];
                Button button = Instantiate(choicePrefab, choicesParent);
                button.GetComponentInChildren<Text>().text = TextReplaceController.GetTextByKey(info.title);
                button.GetComponentsInChildren<Image>()[1].sprite = info.bigSprite;

                // Copy of the loop variable so each listener keeps its own index.
                int index = i;
                button.onClick.AddListener(() => Choose(index));

                EventTrigger trigger = button.gameObject.AddComponent<EventTrigger>();
                EventTrigger.Entry enterEntry = new EventTrigger.Entry
                {
                    eventID = EventTriggerType.PointerEnter
                };
                // The bubble changes the info it shows (bonus applied), so each time gets a new one.
                enterEntry.callback.AddListener(data => CLevelController.Instance.Bubble.ShowBubble(
                    new BubbleInfo(info.title, info.position, info.needRes, info.incomRes, info.hero, info.bigSprite)));
                trigger.triggers.Add(enterEntry);

                EventTrigger.Entry exitEntry = new EventTrigger.Entry
                {
                    eventID = EventTriggerType.PointerExit
                };
                exitEntry.callback.AddListener(data => CLevelController.Instance.Bubble.HideBubble());
                trigger.triggers.Add(exitEntry);
            }
        }

        private void Choose(int index)
        {
            panel.SetActive(false);
            CLevelController.Instance.Bubble.HideBubble();
            user.Choice(index);
        }
    }
}
