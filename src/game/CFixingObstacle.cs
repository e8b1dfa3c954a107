/*
 * Completing an obstacle's stages changes the level's danger and turns off its collider.
 */
using UnityEngine;

namespace game
{
    public class CFixingObstacle : CResource
    {
        protected override void OnObjectStagesComplete()
        {
            CLevelController.Instance.ChangeDanger();
            GetComponent<Collider2D>().enabled = false;
        }
    }
}
