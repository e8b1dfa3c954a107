using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    /// <summary>
    /// The settings of one level: goals, opening dialogue, skills, gold medal time, upgrades and
    /// the level end event.
    /// </summary>
    public class CLevelConfig : MonoBehaviour
    {
        [Serializable]
        public class Skill
        {
            public E_SKILL_TYPE skill;
            public int needTime;
        }

        public static CLevelConfig Instance { get; private set; }

        /// <summary>
        /// Seconds for the gold medal of the running level, copied from level_gold_time on Awake.
        /// </summary>
        public static int Gold_time;

        public List<CObective> objectives = new List<CObective>();

        [Header("Dialog")]
        public string dialog_key;
        public Sprite[] DialogSprites;
        public Sprite[] DialogImage;
        public bool dialog_left_first;

        public string next_cartoon;

        public List<Skill> skills = new List<Skill>();

        public int level_gold_time = 60;

        /// <summary>
        /// The upgrades bought for this level, one entry per upgrade.
        /// </summary>
        public List<E_UPGRADE_TYPE> upgrades = new List<E_UPGRADE_TYPE>();

        public UnityEvent EndLevelEvent = new UnityEvent();

        void Awake()
        {
            Instance = this;
            Gold_time = level_gold_time;
        }

        public int GetUprgadeCountByType(E_UPGRADE_TYPE type)
        {
            return upgrades.FindAll(u => u == type).Count;
        }
    }
}
