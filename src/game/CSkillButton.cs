using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// Button of one skill on the skill bar: it becomes ready when the bar's time store reaches
    /// the skill's cost, and a press runs the skill, which stays active for its active time.
    /// </summary>
    public class CSkillButton : MonoBehaviour
    {
        private Sprite activeSprite;
        private Sprite inactiveSprite;
        private SkillDelegate skillPress;
        private string funcName;
        private float needTime;
        private float activeTime;

        /// <summary>
        /// Time.time until which the pressed skill runs; the button is not ready before.
        /// </summary>
        private float activeUntil;
        private bool isReady;

        private Button button;
        private Image image;

        public void SetParametrs(Sprite _activeSprite, Sprite _inactiveSprite, SkillDelegate _skillPress, string _funcName, float _needTime, float _activeTime)
        {
            activeSprite = _activeSprite;
            inactiveSprite = _inactiveSprite;
            skillPress = _skillPress;
            funcName = _funcName;
            needTime = _needTime;
            activeTime = _activeTime;

            button = GetComponent<Button>();
            image = GetComponent<Image>();
            button.onClick.AddListener(Press);
            SetReady(false);
        }

        /// <summary>
        /// Called every frame by the skill bar with its time store.
        /// </summary>
        public void ControllerUpdate(float timeStore)
        {
            SetReady(timeStore >= needTime && Time.time >= activeUntil);
        }

        private void SetReady(bool ready)
        {
            isReady = ready;
            button.interactable = ready;
            image.sprite = ready ? activeSprite : inactiveSprite;
        }

        private void Press()
        {
            if (!isReady)
            {
                return;
            }
            activeUntil = Time.time + activeTime;
            SetReady(false);
            skillPress(funcName, needTime);
        }
    }
}
