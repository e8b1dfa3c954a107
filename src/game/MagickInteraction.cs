/*
 * Shows a radial menu of stage buttons around an interactable object and starts the chosen stage.
 * Clicking the object disables its collider and opens the menu. Hovering a button fills a tooltip
 * with that stage's price and income, and clicking one sets the object's stage index, runs its
 * interaction and closes the menu. ButtonEnable tracks which stages are still available;
 * FinishWorkBy greys one out, and the component disables itself once none remain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using game;

namespace game
{
    public class MagickInteraction : MonoBehaviour
    {
        [SerializeField]
        private float buttonDistance = 42f;

        [SerializeField]
        private Sprite[] sprites;

        [SerializeField]
        private GameObject ButtonsParent;

        [SerializeField]
        private Button ButtonPrefab;

        /// <summary>
        /// Availability per button, matched to sprites by index; OnEnable pads it with false for
        /// each sprite beyond its length.
        /// </summary>
        [SerializeField]
        private List<bool> ButtonEnable = new List<bool>();
        private readonly List<Button> Buttons = new List<Button>(4);

        private CInteractableObject interactableObject;
        private Text[] texts;
        private Image[] images;

        private Transform incomeTransform;
        private Transform needTransform;
        private Transform resTransform;

        private Collider2D _collider;

        private readonly Color defaultColor = Color.white;
        private readonly Color brightColor = Color.red;
        /// <summary>
        /// Near-transparent grey, given to unavailable buttons as their disabled colour.
        /// </summary>
        private readonly Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 0.01f);

        private void Awake()
        {   
            interactableObject = gameObject.GetComponent<CInteractableObject>();
            if (interactableObject == null)
            {
                Debug.LogError("No interactableObject for magickInteraction");
            }
            Initialize();
        }

        private void Start()
        {
            interactableObject.OnBubbleInfoUpdate.AddListener(AddSelfBubbleInfo);

            // Undoes a mirrored parent: negating the local x scale makes the lossy scale positive,
            // so the buttons and text are not reversed.
            if (ButtonsParent.transform.lossyScale.x < 0)
            {
                Vector3 scale = ButtonsParent.transform.localScale;
                scale.x *= -1;
                ButtonsParent.transform.localScale = scale;
            }
        }

        private void Initialize()
        {
            resTransform = ButtonsParent.transform.Find("res");

            incomeTransform = resTransform.Find("incom");

            needTransform = resTransform.Find("need");

            texts = incomeTransform.GetComponentsInChildren<Text>(true);

            images = incomeTransform.GetComponentsInChildren<Image>(true);

            _collider = GetComponent<Collider2D>();

            // Taken before any OnEnable generates buttons, so none is listed twice.
            Buttons.AddRange(ButtonsParent.GetComponentsInChildren<Button>());
        }

        private void OnEnable()
        {
            // Skips setup while Time.deltaTime is zero.
            if(!enabled || Time.deltaTime==0)
            {
                return;
            }

            GenerateButtons();

            for(int i = 0; i < ButtonEnable.Count; i++)
            {
                if (!ButtonEnable[i])
                {
                    ColorBlock cb = Buttons[i].colors;
                    cb.disabledColor = disabledColor;
                    Buttons[i].colors = cb;
                }
            }

            for (int i = ButtonEnable.Count; i < sprites.Length; i++)
            {
                ButtonEnable.Add(false);
            }

            // An unavailable entry i is passed to FinishWorkBy as i + 1, its one-based form; if
            // every entry is false, this disables the component.
            for (int i = 0; i < ButtonEnable.Count; i++)
            {
                if (ButtonEnable[i])
                {
                    continue;
                }
                FinishWorkBy(i + 1);
            }

            // Starts with the menu closed and the collider clickable; does nothing if FinishWorkBy
            // has just disabled the component.
            Cancel();
        }

        private void GenerateButtons()
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                Button btn;
                // Buttons already under the parent are reused; only missing ones are instantiated
                // and given their sprite.
                if (i < Buttons.Count)
                {
                    btn = Buttons[i];
                }
                else
                {
                    btn = Instantiate(ButtonPrefab, ButtonsParent.transform);
                    Buttons.Add(btn);
                    btn.GetComponentsInChildren<Image>()[1].sprite = sprites[i];
                }
                
                // Buttons sit evenly on a circle, half a step away from the top. With four
                // sprites, button 0 is at angle π/4, about (−29.7, 29.7) at distance 42, and later
                // buttons follow counter-clockwise.
                float angle = Mathf.PI * 2 / sprites.Length * (i + 0.5f);
                btn.transform.localPosition = new Vector3(-Mathf.Sin(angle), Mathf.Cos(angle))*buttonDistance;

                // A copy of i for the lambdas, which would otherwise all see the loop variable's
                // final value.
                int index = i;
                // A button generated on an earlier enable is wired again from scratch.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() => {
                    ButtonClick(index);
                });
                EventTrigger enterEvent = btn.GetComponent<EventTrigger>();
                if (enterEvent == null)
                    enterEvent = btn.gameObject.AddComponent<EventTrigger>();
                // Old entries are cleared so re-enabling does not stack extra enter and exit
                // handlers.
                enterEvent.triggers.Clear();
                EventTrigger.Entry entry = new EventTrigger.Entry
                {
                    eventID = EventTriggerType.PointerEnter
                };
                entry.callback.AddListener((data) => {
                    OnMouseInButton(index);
                });
                enterEvent.triggers.Add(entry);

                EventTrigger.Entry exitEntry = new EventTrigger.Entry
                {
                    eventID = EventTriggerType.PointerExit
                };
                exitEntry.callback.AddListener((data) => {
                    resTransform.gameObject.SetActive(false);
                });
                enterEvent.triggers.Add(exitEntry);
            }
        }

        private void OnMouseInButton(int index)
        {
            // No tooltip for unavailable buttons; the button index doubles as the stage index.
            if (!Buttons[index].interactable)
            {
                return;
            }

            Stage state = interactableObject.Stages[index];
            resTransform.gameObject.SetActive(true);

            SetNeed(state.Price.Resources);

            // A stage without income shows its localised stage name instead.
            if (state.Incom.Resources.IsEmpty())
            {
                SetIncome(state.StageName);
            }
            else
            {
                SetIncome(state.Incom.Resources);
            }
        }

        private void SetIncome(string text)
        {
            if(text == null)
            {
                incomeTransform.gameObject.SetActive(false);
                return;
            }
            incomeTransform.gameObject.SetActive(true);

            // Clears every slot, then writes the localised text into the first one.
            for (int i = 0; i < texts.Length; i++)
            {
                images[i].gameObject.SetActive(false);
                texts[i].text = string.Empty;
            }
            texts[0].text = TextReplaceController.GetTextByKey(text);
        }

        private void SetIncome(ResourceList res)
        {
            if (res == null)
            {
                return;
            }
            incomeTransform.gameObject.SetActive(true);

            // One slot per resource, in enumeration order; the remaining slots are hidden and
            // blanked.
            int index = 0;
            foreach (var key in res)
            {
                images[index].gameObject.SetActive(true);
                images[index].sprite = key.Key;
                texts[index].text = key.Value.ToString();
                index++;
            }
            for (; index < texts.Length; index++)
            {
                images[index].gameObject.SetActive(false);
                texts[index].text = string.Empty;
            }
        }

        /// <summary>
        /// Cost amounts turn red when the level lacks that resource.
        /// </summary>
        private void SetNeed(ResourceList res)
        {
            if (res == null)
            {
                needTransform.gameObject.SetActive(false);
                return;
            }
            needTransform.gameObject.SetActive(true);
            Text[] texts = needTransform.GetComponentsInChildren<Text>(true);
            Image[] images = needTransform.GetComponentsInChildren<Image>(true);

            int index = 0;
            foreach (var key in res)
            {
                images[index].gameObject.SetActive(true);
                images[index].sprite = key.Key;
                texts[index].text = key.Value.ToString();
                bool enough = CLevelController.Instance.EnoughResource(key.Key, key.Value);
                texts[index].color = enough ? defaultColor : brightColor;
                index++;
            }
            for (; index < texts.Length; index++)
            {
                images[index].gameObject.SetActive(false);
                texts[index].text = string.Empty;
            }
        }

        private void OnMouseUp()
        {
            if (!enabled || interactableObject.InteractionDisabled)
            {
                return;
            }

            // An object with no current stage turns this menu off instead of opening it.
            if (interactableObject.CurrentStage == null)
            {
                enabled = false;
                return;
            }
            // The collider stays off while the menu is open, until Cancel turns it back on.
            _collider.enabled = false;
            ButtonsParent.SetActive(true);
        }

        public void Cancel()
        {   
            // Once disabled, the component leaves the collider and the menu as they are.
            if (!enabled)
            {
                return;
            }
            _collider.enabled = true;
            ButtonsParent.SetActive(false);
        }

        public void ButtonClick(int index)
        {
            interactableObject.currentStageIndex = index;
            interactableObject.HandleInteraction();
            Cancel();
        }

        private void AddSelfBubbleInfo(BubbleInfo bubbleInfo)
        {
            // Replaces the bubble's income with an empty list.
            bubbleInfo.incomRes = new ResourceList();
        }

        public void FinishWorkBy(int index)
        {
            // index is one-based; values above the list length are ignored.
            if(index > ButtonEnable.Count)
            {
                return;
            }
            ButtonEnable[index - 1] = false;
            Button btn = Buttons[index - 1];
            btn.interactable = false;

            // Returns while any button is still available; after the last one goes, the component
            // disables itself.
            foreach (var item in ButtonEnable)
            {
                if (item)
                {
                    return;
                }
            }
            enabled = false;
        }

        public void AddMagicWorker()
        {
            CUnitController.Instance.AddWorker();
        }

        public void WorkersSpeedUp()
        {
            // Asks the unit controller for a 10 percent speed-up.
            CUnitController.Instance.SpeedUpByPercent(10);
        }
    }
}
