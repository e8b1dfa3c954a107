/*
 * Builds the level's skill buttons on a time bar and runs the skill effects when they are pressed.
 * Awake reads the skills from CLevelConfig, replaces Freeze on easy difficulty, and sets the bar's
 * scale to the largest needTime plus 10. It then places one button per skill by its needTime and
 * pushes overlapping buttons apart. Each frame Update adds elapsed time to a store clamped to that
 * scale, shows it on the slider and hands it to every button. A press runs the coroutine named by
 * the button's string and takes the skill's time cost from the store.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace game
{
    public class CSkillController : MonoBehaviour
    {
        /// <summary>
        /// Filled in creation order, then sorted left to right by x at the end of Awake, which the
        /// collision handling relies on.
        /// </summary>
        private List<CSkillButton> skillButtons = new List<CSkillButton>(5);
        public float distance;
        public Vector3 startPosition;

        public CSkillButton skillButtonPrefrab;

        public List<Sprite> activeSkillSprites;

        public List<Sprite> inactiveSkillSprites;

        public List<float> SkillActiveTime;

        #region TIME CODE

        private Vector3 random_res_position;

        /// <summary>
        /// Accumulated time shared by the slider and the buttons, kept within 0 and maxTimeStore by
        /// ChangeTime.
        /// </summary>
        private float curentTimeStore;
        private float maxTimeStore;
        private Image slider;
        #endregion

        void Awake()
        {
            // With no skills, Awake returns early, so no buttons exist and Start hides this
            // object.
            List<CLevelConfig.Skill> _skills = FindObjectOfType<CLevelConfig>().skills;
            int count = _skills.Count;
            if (count <= 0)
            {
                return;
            }

            maxTimeStore = 0;
            for (int i = 0; i < count; i++)
            {
                // на лёгкой сложности умения Freeze нет. Заменяется на другое
                if (CProfileManager.CurrentProfileDifficulty == DIFFICULTY_NAMES.EASY && (_skills[i].skill == E_SKILL_TYPE.E_SKILL_FREEZE))
                    _skills[i].skill = E_SKILL_TYPE.E_SKILL_PLUS_RES_6;

                // Tracks the largest unlock time: needTimes 30 and 60 give 60 here and 70 after
                // the next line, so the last button sits at 60/70 of the bar.
                maxTimeStore = Mathf.Max(maxTimeStore, _skills[i].needTime);
            }
            maxTimeStore += 10; // добавляется, чтобы не было кнопок в самом конце

            Transform barTransform = transform.Find("Bar");
            slider = barTransform.transform.Find("Slider").GetComponent<Image>();
            float barWidth = barTransform.GetComponent<RectTransform>().sizeDelta.x;

            for (int i = 0; i < count; i++)
            {
                int skillNumber = (int)_skills[i].skill;
                CSkillButton S = Instantiate(skillButtonPrefrab);
                skillButtons.Add(S);
                S.name = "BUTTON_" + this.getFuncName(_skills[i].skill);
                S.transform.SetParent(transform, true);
                S.transform.localScale = Vector3.one;

                int needTime = _skills[i].needTime;
                // The bar's centre is x = 0. The position is the needTime fraction shifted by a
                // half and scaled by the bar width: needTime 45, maxTimeStore 100 and barWidth 400
                // give (0.45 - 0.5) * 400 = -20.
                S.GetComponent<RectTransform>().anchoredPosition3D = new Vector3((needTime / maxTimeStore - 0.5f) * barWidth, 0f);
                // Sprites and active times are looked up by the skill enum's integer value, so
                // these lists need an entry at every value a level uses.
                S.SetParametrs(activeSkillSprites[skillNumber], inactiveSkillSprites[skillNumber], skillPress, getFuncName(_skills[i].skill), needTime, SkillActiveTime[skillNumber]);

                if (getFuncName(_skills[i].skill) == "SKILL_RANDOM_RES")
                {
                    random_res_position = transform.gameObject.GetComponent<RectTransform>().localPosition + S.GetComponent<RectTransform>().anchoredPosition3D;
                }
            }
            skillButtons.Sort((CSkillButton f, CSkillButton s) =>
            {
                // The x difference is scaled by 10000 before truncating to int, so buttons closer
                // than 0.0001 apart compare as equal.
                return (int)((f.transform.localPosition.x - s.transform.localPosition.x)*10000);
            });
            if (skillButtons.Count == 2)
            {
                ResolvTwoButtonColision(skillButtons[0].GetComponent < RectTransform>(), skillButtons[1].GetComponent<RectTransform>(), 0);
            }
            else if(skillButtons.Count == 3)
            {
                RectTransform rtb0 = skillButtons[0].GetComponent<RectTransform>();
                RectTransform rtb1 = skillButtons[1].GetComponent<RectTransform>();
                RectTransform rtb2 = skillButtons[2].GetComponent<RectTransform>();
                float w = rtb0.sizeDelta.x;
                float d01 = rtb1.anchoredPosition.x - rtb0.anchoredPosition.x;
                float d12 = rtb2.anchoredPosition.x - rtb1.anchoredPosition.x;
                // A gap more than one and a half button widths keeps that pair clear, so only the
                // other pair is split evenly.
                if ( d01  > w*1.5)
                    ResolvTwoButtonColision(rtb1, rtb2, 0);
                else
                if (d12 > w * 1.5)
                    ResolvTwoButtonColision(rtb0, rtb1, 0);
                else
                if(d01 > w)
                {
                    // The middle and right buttons are split evenly first. If the middle one now
                    // overlaps the left one, it is pushed right, and the right button is then
                    // pushed right from it.
                    ResolvTwoButtonColision(rtb1, rtb2, 0);
                    ResolvTwoButtonColision(rtb0, rtb1, 1);
                    ResolvTwoButtonColision(rtb1, rtb2, 1);
                }else
                if (d12 > w)
                {
                    // The mirror case: the left pair is split evenly, then the left and middle
                    // buttons are pushed left as needed.
                    ResolvTwoButtonColision(rtb0, rtb1, 0);
                    ResolvTwoButtonColision(rtb1, rtb2, -1);
                    ResolvTwoButtonColision(rtb0, rtb1, -1);
                }
                else
                {
                    // Both gaps are at most one width, so the middle button stays fixed while the
                    // left one moves left and the right one moves right.
                    ResolvTwoButtonColision(rtb0, rtb1, -1);
                    ResolvTwoButtonColision(rtb1, rtb2, 1);
                }
            }
        }

        /// <summary>
        /// Runs after Awake. With no buttons the controller hides itself and sets the achievement
        /// progress back by one.
        /// </summary>
        void Start()
        {
            if (skillButtons.Count > 0)
            {
                return;
            }
            gameObject.SetActive(false);
            if (CInGameAwards.Instance)
                CInGameAwards.Instance.addProgress("ach_magicWand", -1);
        }

        /// <summary>
        /// Only acts when the gap is less than the first button's width. The overlap is split into
        /// halves, ds. A coef of 0 moves each button half apart, 1 moves only the second right by
        /// the full overlap, and -1 moves only the first left by it. For example, width 60 and gap
        /// 40 give ds = 10, so coef 0 yields -10 and +10.
        /// </summary>
        private void ResolvTwoButtonColision(RectTransform RTB0, RectTransform RTB1, float coef)
        {
            float dX = RTB1.anchoredPosition.x - RTB0.anchoredPosition.x;
            if (dX >= RTB0.sizeDelta.x)
                return;
            Vector2 ds = new Vector2((RTB0.sizeDelta.x - dX) / 2.0f, 0);
            RTB0.anchoredPosition = RTB0.anchoredPosition + (coef-1)*ds;
            RTB1.anchoredPosition = RTB1.anchoredPosition + (coef+1) * ds;
        }

        void Update()
        {
            ChangeTime(Time.deltaTime);
            foreach (CSkillButton button in skillButtons)
            {
                button.ControllerUpdate(curentTimeStore);
            }
        }

        /// <summary>
        /// The returned string names the button and is also the coroutine that skillPress starts by
        /// name, so each string must match a coroutine method here. Unlisted types fall back to
        /// speed-up.
        /// </summary>
        private string getFuncName(E_SKILL_TYPE SKILL_TYPE)
        {
            switch (SKILL_TYPE)
            {
                case E_SKILL_TYPE.E_SKILL_FAST_SPEED: return ("SKILL_SPEED_UP");//Ускорение бегунов;
                case E_SKILL_TYPE.E_SKILL_FREEZE: return ("SKILL_FREEZE");//Заморозка таймера
                case E_SKILL_TYPE.E_SKILL_FAST_RES_GENERATE: return ("SKILL_FAST_RES_GENERATE");//Быстрая добыча сырья
                case E_SKILL_TYPE.E_SKILL_PLUS_RES_3: return ("SKILL_PLUS_RES");//Добавить 3 ресурса
                case E_SKILL_TYPE.E_SKILL_MORE_RES: return ("SKILL_MORE_RES");//Добавить 1 еденицы каждого ресурса
                case E_SKILL_TYPE.E_SKILL_PLUS_WORKER: return ("SKILL_ADD_WORKER");//Добавить рабочего
                case E_SKILL_TYPE.E_SKILL_PLUS_RES_6: return ("SKILL_PLUS_MANY_RES");//Добавить 6 ресурса
                default: return ("SKILL_SPEED_UP");//Ускорение бегунов 
            }
        }

        private void skillPress(string f_name, float timeCost)
        {
            if (CInGameAwards.Instance)
                CInGameAwards.Instance.addProgress("ach_magicWand", 1);
            // StartCoroutine with a string looks up the IEnumerator method of that name on this
            // component.
            this.StartCoroutine(f_name);
            this.ChangeTime(-timeCost);
        }

        #region TIME CODE
        /// <summary>
        /// Clamps to [0, maxTimeStore]: with a maximum of 70, 68 + 5 becomes 70 and the fill
        /// becomes 1.
        /// </summary>
        public void ChangeTime(float addTime)
        {
            curentTimeStore += addTime;
            if (curentTimeStore < 0)
                curentTimeStore = 0;
            if (curentTimeStore > maxTimeStore)
                curentTimeStore = maxTimeStore;
            slider.fillAmount = curentTimeStore / maxTimeStore;
        }
        #endregion
        /// <summary>
        /// Extends a duration by the hero's percentage bonus: 10 seconds with a 20% bonus gives 12.
        /// </summary>
        private float activeTimeWithBonus(float _time)
        {
            if (!CInGameHeroSkills.Instance)
                return _time;
            return _time + _time * (CInGameHeroSkills.Instance.skill_bonus_time_percent / 100f);
        }

        #region COROUTINE 

        IEnumerator SKILL_SPEED_UP()
        {
            // The same 1.5 is removed after the (bonus-extended) time in SkillActiveTime[0], which
            // undoes the speed-up.
            CUnitController.Instance.SpeedUp(1.5f);
            yield return new WaitForSeconds(activeTimeWithBonus(SkillActiveTime[0]));
            CUnitController.Instance.SpeedUp(-1.5f);
        }
        IEnumerator SKILL_FREEZE()
        {
            float time = 5.0f;
            // Moves the level timer by five seconds at once and finishes on the next frame.
            CLevelTiming.Instance.ChangeCurentTimer(-time);
            yield return null;
        }

        IEnumerator SKILL_RANDOM_RES()
        {
            CLevelController.Instance.AddRandomRes(random_res_position);
            yield return null;
        }
        IEnumerator SKILL_ADD_WORKER()
        {
            yield return null;
        }

        IEnumerator SKILL_MORE_RES()
        {
            int addCount = 1;// на 1 больше ресов в секунду
            // Indices into ResourceList.BaseResources: each of the first five base resources gets
            // one more unit of income for SkillActiveTime[4] seconds.
            int[] resourcesSet = new int[] { 0, 1, 2, 3, 4 };
            for (int i = 0; i < resourcesSet.Length; i++)
            {
                CLevelController.Instance.AddBonusIncomeResource(ResourceList.BaseResources[resourcesSet[i]], addCount);    
            }
            yield return new WaitForSeconds(SkillActiveTime[4]);
            for (int i = 0; i < resourcesSet.Length; i++)
            {
                CLevelController.Instance.AddBonusIncomeResource(ResourceList.BaseResources[resourcesSet[i]], -addCount);
            }
            yield return null;
        }

        IEnumerator SKILL_PLUS_RES()
        {
            // Adds three of each of the five resources at once.
            ResourceList res = new ResourceList(new int[] { 3, 3, 3, 3, 3 });
            CLevelController.Instance.AddResource(res);
            yield return null;
        }

        IEnumerator SKILL_PLUS_MANY_RES()
        {
            ResourceList res = new ResourceList(new int[] { 6, 6, 6, 6, 6 });
            CLevelController.Instance.AddResource(res);
            yield return null;
        }

        IEnumerator SKILL_FAST_RES_GENERATE()
        {
            yield return null;
        }
        #endregion

    }
}
