/*
 * Passes a resource sprite and the serialized value, truncated to an int, to the level controller
 * as a percentage income bonus.
 */
using UnityEngine;
using game;

namespace Interactable
{
    public class BonusInterface : MonoBehaviour
    {
        [SerializeField] float value;

        public void AddBonusResIncomByValue(Sprite res)
        {
            CLevelController.Instance.AddBonusIncomeResourcePercent(res, (int)value);
        }
    }
}
