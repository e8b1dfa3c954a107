/*
 * Fills an object's bubble with its current and next income from Values; the next income is shown
 * only while the object still has a state. A second row from the Mail table appears only when the
 * level controller reports a bonus for the mail resource. Income texts include the bonus part as
 * "value + bonus".
 */
using UnityEngine;
using System.Text;
using game;

namespace Interactable
{
    public class GiveResourcesBubble : ObjectComponent
    {
        [SerializeField] private Sprite BuildingIncom;
        [SerializeField] private Sprite MailIncom;
        /// <summary>
        /// Values and Mail are read at the same Index, so they need the same length.
        /// </summary>
        [SerializeField] private int[] Values = new[] { 0, 10, 20, 30, 40, 0 };
        private int[] Mail = new[] { 0, 1, 2, 3, 4, 0 };
        private int Index;

        InteractableObject self;
        StringBuilder stringBuilder = new StringBuilder();

        /// <summary>
        /// Index is clamped to 0..Length-2, so the value at Index+1 always exists.
        /// </summary>
        public void IndexUpdate(int inc)
        {
            Index += inc;
            if (Index < 0)
                Index = 0;
            else if (Index >= Values.Length - 1)
                Index = Values.Length - 2;
        }

        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();
            self.OnBubbleInfoUpdate.AddListener(OnBubbleInfoUpdate);
        }

        void OnBubbleInfoUpdate(BubbleInfo info)
        {
            info.buildingIncom = BuildingIncom;

            info.nowText = GetBubbleText(Values[Index]);
            // With no state left, there is no next step to show.
            if (self.CurrentState != null)
                info.afterText = GetBubbleText(Values[Index + 1]);

            // Passing 100 and comparing the result detects whether any bonus applies to the mail
            // resource.
            if (MailIncom && CLevelController.Instance.UseAllIncomeResourcesBonus(MailIncom, 100) != 100)
                OnBubbleInfoUpdateMail(info);
        }

        void OnBubbleInfoUpdateMail(BubbleInfo info)
        {
            info.buildingSecondIncom = MailIncom;
            info.nowSecondText = Mail[Index].ToString();
            if (self.CurrentState != null)
                info.afterSecondText = Mail[Index + 1].ToString();
        }

        string GetBubbleText(int value)
        {
            // Zero or negative values show as empty text, like the 0 entries at both ends of the
            // default table.
            if (value <= 0)
                return string.Empty;

            // The bonus is the extra that the level controller adds on top; with value 20 and a
            // returned 25, the text is "20 + 5".
            int bonusValue = CLevelController.Instance.UseAllIncomeResourcesBonus(BuildingIncom, value) - value;

            // The builder is reused, so it is cleared first.
            stringBuilder.Clear().Append(value);
            if (bonusValue > 0)
                stringBuilder.Append(" + ").Append(bonusValue);

            return stringBuilder.ToString();
        }
    }
}
