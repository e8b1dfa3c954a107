/*
 * When a stage completes, drops its income once per arrived worker, then drops whatever the
 * level's income bonus adds on top as bonus piles. The base Awake subscribes BeforStateChange, so
 * this override replaces the plain drop.
 */
using UnityEngine;
using game;
using System.Collections;

namespace Interactable
{
    public class BuildIncomController : DropIncomController
    {
        [SerializeField]
        private HitImage BuidingImage;

        internal override void BeforStateChange(EventInfo info)
        {
            ResourceList res = self.CurrentState.Incom.Resources.Copy();
            int baseWorkersAmount = GetComponent<BuildingWorkerController>().arrivedWorkersCount;
            // Starts from one copy and adds one per extra worker, so 3 workers give 3 copies,
            // while 0 or 1 give one.
            for (int i = baseWorkersAmount - 1; i > 0; i--)
            {
                res += self.CurrentState.Incom.Resources;
            }

            StartCoroutine(DropAllIncomPlusBonus(res));
        }

        private IEnumerator DropAllIncomPlusBonus(ResourceList incom)
        {
            if (BuidingImage)
            {
                BuidingImage.GenerateResourcesEffect();
            }
            yield return new WaitForSeconds(0.55f);
            yield return DropAllIncom(incom);
            // Only the amount the bonus call adds beyond the base income is dropped a second time.
            ResourceList bonus = CLevelController.Instance.UseAllIncomeResourcesBonus(incom) - incom;
            yield return DropAllIncom(bonus, true);
        }
    }
}
