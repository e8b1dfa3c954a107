/*
 * Keeps an object's task icon in step with its state. While waiting it shows a small sprite,
 * tinted half-transparent unless both the required heroes exist and the price is affordable. While
 * work runs it shows a big white sprite and fills the time bar. Level resource changes, worker
 * count changes and the object's state and progress events all feed the two flags that
 * SetIconColor combines.
 */
using System.Collections.Generic;
using UnityEngine;
using game;

namespace Interactable
{
    public class IconController : MonoBehaviour
    {
        private InteractableObject self;

        [SerializeField]
        private Sprite FirstSmallSprite;
        [SerializeField]
        private Sprite FirstBigSprite;
        [SerializeField]
        private Sprite SecondSmallSprite;
        [SerializeField]
        private Sprite SecondBigSprite;

        Color GrayColor = new Color(1f, 1f, 1f, 0.5f);
        Color WhiteColor = Color.white;

        SpriteRenderer icon;
        CTimeBar timebar;

        int type;
        bool isResourcesEnough = false;
        bool isWorkersEnough = false;


        internal void Start()
        {
            icon = GetComponent<SpriteRenderer>();
            timebar = GetComponentInChildren<CTimeBar>(true);

            self = GetComponentInParent<InteractableObject>();
            self.OnStateProgress.AddListener(OnStateProgress);
            self.OnStateChange.AddListener(OnStateChange);

            CLevelController.Instance.OnResourceCountChange.AddListener(OnResChange);
            CUnitController.Instance.OnWorkerCountChange.AddListener(OnWorkerChange);

            // Cancels a mirrored parent so the icon is not drawn flipped; negating local x turns a
            // negative world x scale positive.
            if (transform.lossyScale.x < 0)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }
            if (self.CurrentState == null)
            {
                gameObject.SetActive(false);
            }
            else
            {
                // An empty EventInfo has i 0 and f 0, so the first setup shows the first small
                // sprite without swapping sprite sets.
                OnStateChange(new EventInfo());
            }
        }

        void SetIconColor()
        {
            // The big sprite is the working look and stays white, so the availability tint is not
            // applied over it.
            if (icon.sprite != FirstBigSprite)
            {
                icon.color = isResourcesEnough && isWorkersEnough ? WhiteColor : GrayColor;
            }
        }

        void OnWorkerChange()
        {
            if (self.CurrentState == null)
            {
                this.icon.enabled = false;

                return;
            }
            var workers = self.CurrentState.RequiredWorkers;
            var workers_types = new List<E_PEOPLE_TYPE>(workers.Count);
            foreach (var w in workers)
            {
                workers_types.Add(w.workerType);
            }

            isWorkersEnough = CUnitController.Instance.HeroesExist(workers_types, false);

            SetIconColor();
        }

        void OnResChange()
        {
            if (self.CurrentState == null)
            {
                this.icon.enabled = false;

                return;
            }
            isResourcesEnough = CLevelController.Instance.EnoughResources(self.CurrentState.Price.Resources, false);

            SetIconColor();
        }

        void OnStateChange(EventInfo info)
        {
            if (self.CurrentState == null)
            {
                this.icon.enabled = false;

                return;
            }

            // Reads as (i > 0 and f == 0) or f == 1. Any move to a state index above 0 replaces
            // the first sprite pair with the second for good, so later states keep the second
            // look.
            if (info.i > 0 && info.f == 0f || info.f == 1f)
            {
                FirstSmallSprite = SecondSmallSprite;
                FirstBigSprite = SecondBigSprite;
            }

            this.icon.sprite = FirstSmallSprite;

            OnWorkerChange();
            OnResChange();
        }

        void OnStateProgress(EventInfo info)
        {
            // Progress 0 is the first tick of a work run, which switches the icon to the big white
            // sprite.
            if (info.f == 0f)
            {
                this.icon.sprite = FirstBigSprite;
                this.icon.color = WhiteColor;
            }
            if (timebar)
            {
                timebar.SetFilling(info.f);
            }
        }
    }
}
