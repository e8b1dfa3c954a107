/*
 * A market building that lets the player pick one resource from a sample list. The pick is added
 * with its sample amount to the current stage's income and handled as an interaction. Clicking
 * while idle opens a panel with one bubble per sample resource, and finishing all stages returns
 * to the first stage with empty income.
 */
using System.Collections.Generic;
using UnityEngine;
namespace game
{
    public class Market : CInteractableObject, IBuildingPanelUser
    {
        [SerializeField] private ResourceList IncomSample;

        public void SelectResource(Sprite res)
        {
            CurrentStage.Incom.Resources.AddResource(res, IncomSample[res]);
            HandleInteraction();

            // If the interaction did not make the market a work target, the added resource is
            // dropped.
            if(!isWorkTarget)
                CurrentStage.Incom.Resources.Clear();
        }

        protected override void OnObjectStagesComplete()
        {
            currentStageIndex=0;
            CurrentStage.Incom.Resources.Clear();                
        }

        protected void OnMouseUp()
        {
            if (!isWorkTarget)
                ShowBuildingPanel();
        }

        //показывает окошко со всеми ресурсами
        private void ShowBuildingPanel() 
        {
            List<BubbleInfo> infos = new List<BubbleInfo>();
            foreach (var res in IncomSample)
            {
                BubbleInfo info = new BubbleInfo(
                    CurrentStage.StageName,
                    this.transform.position + new Vector3(0.3f, 0.2f),
                    CurrentStage.Price.Resources,
                    new ResourceList(res),
                    E_PEOPLE_TYPE.E_TIME,
                    res.Key
                );

                OnBubbleInfoUpdate.Invoke(info);
                infos.Add(info);
            }
          
            BuildingPanel.Instance.ShowPanel(infos, this);
        }

        public void Choice(int i)
        {
            // Picks the i-th resource in the list's enumeration order; HandleInteraction runs
            // inside SelectResource and once more here. An index out of range does nothing.
            foreach (var res in IncomSample)
            {
                if (i == 0)
                {
                    SelectResource(res.Key);
                    HandleInteraction();
                    break;
                }

                --i;
            }
        }
    }
}
