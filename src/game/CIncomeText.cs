/*
 * Coroutine for a floating income label. It can wait in a queue spaced 0.5 seconds apart, shared
 * through the static LastTime. It then places the text and icon at pos, scales them from 0 to 1
 * over about a third of a second, raises them one world unit over about a second, and destroys its
 * own object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CIncomeText : MonoBehaviour
    {
        private static float LastTime = 0;
        public CIncomeText()
        {
        }

        public IEnumerator show(string text,Sprite resSprite, Vector2 pos, bool isQueue)
        {
            if (isQueue)
            {
                // Example: with LastTime = 10.3 at Time.time = 10, this label waits 0.3 s and
                // LastTime becomes 10.8; the next queued label waits 0.8 s.
                float waitTime = LastTime - Time.time;
                if(waitTime > 0)
                {
                    LastTime += 0.5f;
                    yield return new WaitForSeconds(waitTime);
                }
                else
                    LastTime = Time.time+0.5f;
            }

            Transform t = this.gameObject.transform;
            gameObject.SetActive(true);
            this.gameObject.GetComponent<Text>().text = text;
            t.Find("icon").GetComponent<Image>().sprite = resSprite;

           
            Vector3 startPos = pos;
            t.localPosition = Vector3.zero;
            // Keeps the depth of the parent's origin and takes only x and y from pos.
            startPos.z = t.position.z;

            t.position= startPos;

            // The step is 3 * deltaTime per frame, so the scale-up takes about 1/3 second.
            for (float _scale = 0f; _scale <= 1f;
                     _scale += 3f * Time.deltaTime)
            {
                t.localScale = new Vector3(_scale, _scale, 1);
                yield return null;
            }

            Vector3 endPosition = startPos + new Vector3(0.0f, 1.0f);

            for (float t2 = 0; t2 <= 1; t2 += Time.deltaTime)
            {
                t.position = Vector3.Lerp(startPos, endPosition, t2);
                
                yield return null;
            }
            Destroy(this.gameObject);
            yield break;
        }
    }
}
