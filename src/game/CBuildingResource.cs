/*
 * Makes a repeatable resource pickup. Passing the mouse over it collects the current stage's
 * income at the object's position. When a processing building is near, it also adds the bonus part
 * of the income at that building. The pickup then ends the interaction and hides itself until
 * EnableRes shows it again.
 */
using UnityEngine;

namespace game
{
    public class CBuildingResource : CInteractableObject
    {
        private void Reset()
        {
            // In the editor, the default is one stage that needs one E_WORKER playing "search" for
            // 0.6 seconds.
            stages = new System.Collections.Generic.List<Stage>(1) { new Stage() {
                RequiredWorkers = new System.Collections.Generic.List<RequiredWorker>(1){ new RequiredWorker() { workerType = E_PEOPLE_TYPE.E_WORKER, Animation = "search" }, },
                WorkTime=0.6f }};
        }
        protected new void Awake()
        {
            // res is set before the base Awake runs.
            res = this;
            base.Awake();

        }
        public override void OnLevelStart()
        {
        }
        void Start()
        {
            // CWaypoints must already exist when Start runs.
            PlacePos = CWaypoints.Instance.GetNearPoint(transform.position);
        }
        public void EnableRes(bool isEnable,Sprite sprite)
        {
            GetComponent<Collider2D>().enabled = isEnable;
            mainImage.gameObject.SetActive(isEnable);
            // A null sprite keeps the current image.
            if (sprite != null)
                mainImage.GetComponent<SpriteRenderer>().sprite = sprite;
        }
        public override void MoveToNextStage(int inc)
        {
        }

        protected override void OnObjectStagesComplete()
        {
            // Going back to the first stage lets the same pickup be used again.
            currentStageIndex = 0;
        }
        void OnMouseEnter()
        {
        }
        void OnMouseOver()
        {
            // This runs on every frame the cursor is over the collider. The income is cleared
            // after adding it, so it is counted once.
            if (!CurrentStage.Incom.Resources.IsEmpty()) {
                ResourceList Res = CurrentStage.Incom.Resources;
                CLevelController.Instance.AddResource(Res, transform.position);
                RefiningBuilding processingBuilding = CUnitController.Instance.GetNearestProcessingBuilding(PlacePos, Res);
                if (processingBuilding)
                {
                    // Only the bonus beyond the base income is added at the building.
                    ResourceList additinalRes = CLevelController.Instance.UseAllIncomeResourcesBonus(Res) - Res;
                    CLevelController.Instance.AddResource(additinalRes, processingBuilding.transform.position);
                }
                CurrentStage.Incom.Resources = new ResourceList();
            }
            CurrentStage.interaction.EndInteraction.Invoke();
            // Turning off the collider stops further mouse-over calls until the resource is
            // enabled again.
            EnableRes(false,null);
        }
    }

}
