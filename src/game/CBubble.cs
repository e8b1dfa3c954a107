/*
 * Drives a tooltip bubble that shows a BubbleInfo: title, needed resources and workers, income,
 * building income lines, a remaining count and an optional progress bar. The public ShowBubble
 * fills the rows at once but defers placement: it stores an end time deltaTime seconds ahead, and
 * Update runs the private positioning ShowBubble once that time has passed. HideBubble moves the
 * bubble to z = -100 rather than deactivating it. ShowDeficit only raises a flag, and LateUpdate
 * then switches to the deficit rows. Resource changes reported by the level controller refill
 * whichever need row is active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CBubble : MonoBehaviour
    {
        public GameObject bubble;
        private RectTransform bubbleRectTransform;
        [SerializeField]
        private Text Title;
        [SerializeField]
        private CBubbleLine NeedRow;
        [SerializeField]
        private CBubbleLine NeedRowDeficit;
        [SerializeField]
        private CBubbleLine WorkerNeedRowDeficit;
        [SerializeField]
        private CBubbleLine WorkerNeedRow;
        [SerializeField]
        private CBubbleLine IncomeRow;
        [SerializeField]
        private CBubbleLine NowRow;
        [SerializeField]
        private CBubbleLine AfterRow;
        [SerializeField]
        private CBubbleLine LeftRow;
        [SerializeField]
        private Image HeroImage;
        [SerializeField]
        private Image Picture;
        [SerializeField]
        private Image ProgressBar;
        public Sprite[] PeopleTypeToSprite;
        public AudioClip BubleStartSound;
        public AudioClip BubleClickSound;
        public AudioClip BubleBadClickSound;
        public AudioClip BubleNeedResourcesSound;

        private AudioSource audioSource;

        /// <summary>
        /// A default instance, so Update and UpdateBuble have data before the first ShowBubble
        /// call.
        /// </summary>
        private BubbleInfo bubbleInfo = new BubbleInfo();
        private float endTime;
        private bool isTimeSet = false;
        private bool isShowDeficit = false;

        private void Start()
        {
            bubble.SetActive(true);
            bubbleRectTransform = bubble.GetComponent<RectTransform>();
            CLevelController.Instance.OnResourceCountChange.AddListener(UpdateBuble);
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        public void ShowBubble(BubbleInfo _bubbleInfo)
        {
            // Only an explicit null title is rejected; both BubbleInfo constructors otherwise
            // supply a string.
            if(_bubbleInfo.title == null)
            {
                return;
            }
            bubbleInfo = _bubbleInfo;

            bubbleInfo.needRes = bubbleInfo.needRes.Copy();
            bubbleInfo.incomRes = bubbleInfo.incomRes.Copy();

            bubbleInfo.needRes.RemoveNegativeValues();
            bubbleInfo.incomRes.RemoveNegativeValues();

            // Добавляем к пузырю
            Title.text = TextReplaceController.GetTextByKey(bubbleInfo.title);
            TextReplaceController.SetTextParametr(Title);
            NeedRow.FillBubbleLine(bubbleInfo.needRes, true, false);
            WorkerNeedRow.FillBubbleLine(bubbleInfo.needWorkers, false, false);

            // The bonused income replaces bubbleInfo.incomRes, so IncomeRow shows amounts after
            // the level controller's income bonus.
            bubbleInfo.incomRes = CLevelController.Instance.UseAllIncomeResourcesBonus(bubbleInfo.incomRes);

            IncomeRow.FillBubbleLine(bubbleInfo.incomRes, false, bubbleInfo.isChoice);
            Picture.sprite = bubbleInfo.bigSprite;
            Picture.gameObject.SetActive(Picture.sprite != null);


            // NowRow and AfterRow are each filled twice, slot 1 first and then slot 0. Each call
            // sets the row's active state from its own text, so the slot-0 call with the main text
            // decides whether the row ends up visible.
            NowRow.FillBubbleLine(_bubbleInfo.buildingSecondIncom,
                                  TextReplaceController.GetTextByKey(_bubbleInfo.nowSecondText), false,false, 1);

            AfterRow.FillBubbleLine(_bubbleInfo.buildingSecondIncom,
                                  TextReplaceController.GetTextByKey(_bubbleInfo.afterSecondText), false,false, 1);

            NowRow.FillBubbleLine(_bubbleInfo.buildingIncom,
                                  TextReplaceController.GetTextByKey(_bubbleInfo.nowText), false, false, 0);

            AfterRow.FillBubbleLine(_bubbleInfo.buildingIncom,
                                  TextReplaceController.GetTextByKey(_bubbleInfo.afterText),false, false, 0);


            LeftRow.FillBubbleLine(null, bubbleInfo.timesLeft.ToString(), false, false, 0);
            // FillBubbleLine turns the row on for any non-empty text, including "0". This line
            // also hides it when timesLeft is 0 or less.
            LeftRow.gameObject.SetActive(LeftRow.gameObject.activeSelf && bubbleInfo.timesLeft > 0);


            // The container two levels above the bar is shown only when a load callback exists;
            // Update reads that callback every frame.
            ProgressBar.transform.parent.parent.gameObject.SetActive(bubbleInfo.getLoad != null);


            NeedRowDeficit.gameObject.SetActive(false);
            WorkerNeedRowDeficit.gameObject.SetActive(false);

            // Example: with Time.time = 10 and the default deltaTime of 0.2, the bubble is placed
            // by the first Update at or after 10.2 seconds.
            endTime = Time.time + _bubbleInfo.deltaTime;
            isTimeSet = true;
            // Resets the pivot so the bubble sits above the point. Positioning may flip it to 1.17
            // later when there is no room at the top.
            bubbleRectTransform.pivot = new Vector2(0.5f, -0.17f);
        }

        /// <summary>
        /// Hides every normal row and fills the two deficit rows. It then positions the bubble at
        /// once instead of waiting for the timer.
        /// </summary>
        private void ShowBubbleDeficit()
        {
            NeedRow.gameObject.SetActive(false);
            IncomeRow.gameObject.SetActive(false);
            WorkerNeedRow.gameObject.SetActive(false);
            Picture.gameObject.SetActive(false);
            NowRow.gameObject.SetActive(false);
            AfterRow.gameObject.SetActive(false);
            LeftRow.gameObject.SetActive(false);
            ProgressBar.transform.parent.parent.gameObject.SetActive(false);

            NeedRowDeficit.FillBubbleLine(CLevelController.Instance.GetResourcesDeficit(bubbleInfo.needRes), false, false);
            WorkerNeedRowDeficit.FillBubbleLine(bubbleInfo.needWorkersDeficit, false, false);

            ShowBubble();
        }

        /// <summary>
        /// Listener for resource count changes. NeedRow is refilled with colouring on, so its
        /// enough/not enough colours follow current stock.
        /// </summary>
        private void UpdateBuble()
        {
            if (!bubble.activeSelf)
                return;

            if (NeedRow.gameObject.activeSelf)
                NeedRow.FillBubbleLine(bubbleInfo.needRes, true, false);
            if (NeedRowDeficit.gameObject.activeSelf)
                NeedRowDeficit.FillBubbleLine(CLevelController.Instance.GetResourcesDeficit(bubbleInfo.needRes), false, false);
        }

        private void Update()
        {
            //progressBar
            if (bubbleInfo.getLoad != null)
                ProgressBar.fillAmount = bubbleInfo.getLoad();

            // Positioning runs once per ShowBubble call; clearing isTimeSet stops it from
            // repeating every frame.
            if (!isTimeSet || Time.time < endTime)
                return;

            
            ShowBubble();
            isTimeSet = false;
        }

        /// <summary>
        /// Sets the world position at z = -25, then corrects the anchored position against the
        /// parent panel. panelSize holds half the parent's size.
        /// </summary>
        void ShowBubble()
        {
            //Позиция
            bubbleRectTransform.position = new Vector3(bubbleInfo.position.x, bubbleInfo.position.y, -25);
            Vector2 pos = bubbleRectTransform.anchoredPosition;
            Vector2 panelSize = bubble.transform.parent.GetComponent<RectTransform>().sizeDelta / 2;
           
            // Flips the pivot to hang the bubble below the point when its top plus a 15-unit
            // margin would reach the panel edge. Example: panel height 600 gives panelSize.y 300;
            // a 120-high bubble at y 170 gives 170 + 120 + 15 = 305 >= 300, so it flips.
            if (pos.y + bubbleRectTransform.sizeDelta.y + 15 >= panelSize.y)
            {
                bubbleRectTransform.pivot = new Vector2(0.5f, 1.17f);
            }
            // Example: a panel 800 wide and a bubble 200 wide give maxOffset 400 - 100 = 300, so x
            // = 350 is clamped to 300 and x = -350 to -300.
            float maxOffset = panelSize.x - bubbleRectTransform.sizeDelta.x / 2;
            if (pos.x > maxOffset)
            {
                pos.x = maxOffset;
            }else if (pos.x < -maxOffset)
            {
                pos.x = -maxOffset;
            }
            bubbleRectTransform.anchoredPosition = pos;
        }

        /// <summary>
        /// The bubble stays active, so IsBubbleVisible still returns true and resource updates
        /// still refill it. It also cancels any pending positioning.
        /// </summary>
        public void HideBubble()
        {
            bubbleRectTransform.position = new Vector3(bubbleRectTransform.position.x, bubbleRectTransform.position.y, -100);
            isTimeSet = false;
        }

        /// <summary>
        /// Deferred to LateUpdate, so the deficit layout is applied after all Update calls of the
        /// frame.
        /// </summary>
        public void ShowDeficit()
        {
            isShowDeficit = true;
        }

        private void LateUpdate()
        {
            if (isShowDeficit)
            {
                isShowDeficit = false;
                ShowBubbleDeficit();
            }
        }

        public bool IsBubbleVisible()
        {
            return bubble.activeSelf;
        }

        internal void NeedResourcesSound()
        {
            CSoundManager.StartSound(this, audioSource, BubleNeedResourcesSound, 0.0f);
        }

        public void ClickSound()
        {
            CSoundManager.StartSound(this, audioSource, BubleClickSound, 0.0f);
        }
        public void BadClickSound()
        {
            CSoundManager.StartSound(this, audioSource, BubleBadClickSound, 0.0f);
        }
    }
    /// <summary>
    /// Data passed to CBubble.ShowBubble. Fields not set by a constructor default to null, 0 or
    /// false; a timesLeft of 0 keeps LeftRow hidden.
    /// </summary>
    public class BubbleInfo
    {
        public string title;
        public Vector2 position;
        public ResourceList needRes;
        public ResourceList needWorkers;
        internal ResourceList needWorkersDeficit;
        public ResourceList incomRes;
        public bool isChoice;
        public E_PEOPLE_TYPE hero;
        public Sprite bigSprite;
        public Sprite buildingIncom;
        internal Sprite buildingSecondIncom;
        public string nowText;
        internal string nowSecondText;
        public string afterText;
        internal string afterSecondText;
        public int timesLeft;
        public float deltaTime;
        public float complet;
        /// <summary>
        /// Its value is written each frame to the progress bar's Image.fillAmount.
        /// </summary>
        public GetLoad getLoad;

        /// <summary>
        /// Unlike the parameterised constructor, this one defaults hero to E_WORKER rather than
        /// E_TIME.
        /// </summary>
        public BubbleInfo()
        {
            title = string.Empty;
            position = Vector3.zero;
            needRes = ResourceList.EmptyResourceList;
            incomRes = ResourceList.EmptyResourceList;
            needWorkers = ResourceList.EmptyResourceList;
            needWorkersDeficit = ResourceList.EmptyResourceList;
            hero = E_PEOPLE_TYPE.E_WORKER;
            bigSprite = null;
            buildingIncom = null;
            nowText = string.Empty;
            afterText = string.Empty;
            deltaTime = 0.2f;
            complet = -1.0f;
            getLoad = null;
        }
        public BubbleInfo(string _title, Vector2 _position, ResourceList _needRes=null
                          , ResourceList _incomRes=null, E_PEOPLE_TYPE _hero=E_PEOPLE_TYPE.E_TIME, Sprite _bigSprite=null)
        {
            title = _title;
            position = _position;
            // Null lists are replaced with EmptyResourceList, so ShowBubble can call Copy on them.
            needRes = _needRes ?? ResourceList.EmptyResourceList;
            incomRes = _incomRes ?? ResourceList.EmptyResourceList;
            needWorkers = ResourceList.EmptyResourceList;
            needWorkersDeficit = ResourceList.EmptyResourceList;
            hero = _hero;
            bigSprite = _bigSprite;
            buildingIncom = null;
            nowText = string.Empty;
            afterText = string.Empty;
            deltaTime = 0.2f;
            complet = -1.0f;
            getLoad = null;
        }
    }
}
