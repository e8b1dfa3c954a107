/*
 * Fills one bubble row with icon-and-number pairs held by child Image and Text components. When a
 * resource list has more entries than slots, the row grows by cloning the last pair. Awake
 * collects the children and drops the first Text found, so that Text is never filled. One overload
 * sets a single slot by index; the other lays out a whole list and hides unused slots. Both return
 * whether the row ended up active.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace game
{
    public class CBubbleLine : MonoBehaviour
    {
        List<Image> Images = new List<Image>();
        List<Text> Texts = new List<Text>();
        [SerializeField]
        private Color DefaultColor = Color.black;
        [SerializeField]
        private Color BrightColor = Color.red;
        void Awake()
        {
            Texts.AddRange(GetComponentsInChildren<Text>());
            // After this removal, Texts[i] is paired with Images[i] by index.
            Texts.RemoveAt(0);
            
            Images.AddRange(GetComponentsInChildren<Image>());
        }

        public bool FillBubbleLine(Sprite sprite, string text, bool isChangeColor, bool isChoice, int index)
        {
            // Row visibility depends only on the text; a null sprite hides just the icon.
            gameObject.SetActive(!string.IsNullOrEmpty(text));

            Texts[index].text = text;
            TextReplaceController.SetTextParametr(Texts[index]);

            Images[index].sprite = sprite;
            // UnityEngine.Object converts to bool, so a null sprite gives false.
            Images[index].gameObject.SetActive(sprite);

            return gameObject.activeSelf;
        }

        public bool FillBubbleLine(ResourceList res, bool isChangeColor, bool isChoice)
        {
            if (res == null)
            {
                gameObject.SetActive(false);
                return false;
            }
            int count = Math.Min(Images.Count, Texts.Count);
            int index = 0;

            foreach (KeyValuePair<Sprite, int> pair in res)
            {
                // Cloning happens before the skip check below, so skipped entries can still add
                // slots. Clones share the parent of the last pair.
                if (index >= count)
                {
                    Images.Add(Instantiate(Images[count - 1], Images[count - 1].transform.parent));
                    Texts.Add(Instantiate(Texts[count - 1], Texts[count - 1].transform.parent));
                    count++;
                }

                // Zero amounts, and resources that IsNeedShow rejects, are skipped without using a
                // slot.
                if (pair.Value == 0 || !ResourceList.IsNeedShow(pair.Key))
                    continue;
                //показываем и выводим текст
                Texts[index].text = Mathf.Abs(pair.Value).ToString();
                TextReplaceController.SetTextParametr(Texts[index]);
                Images[index].sprite = pair.Key;

                // With colouring on, the colour shows whether the level has enough of the
                // resource. Otherwise it shows the sign: for example, -3 is shown as "3" in
                // BrightColor.
                if (isChangeColor)
                {
                    bool isEnough = CLevelController.Instance.EnoughResource(pair.Key, pair.Value);
                    Texts[index].color = isEnough ? DefaultColor : BrightColor;
                }
                else
                {
                    Texts[index].color = pair.Value > 0 ? DefaultColor : BrightColor;
                }
                
                index++;
            }
            // Slots from index onward are hidden, including ones left over from a longer earlier
            // list.
            for (int i = 0; i < count; i++)
            {
                bool isOn = i < index;
                Images[i].gameObject.SetActive(isOn);
                Texts[i].gameObject.SetActive(isOn);
            }
            

            // для обменника
            if (isChoice)
            {
                // Every shown value but the last gets " /", giving for example "2 /", "5 /", "1".
                for (int i = 0; i < index - 1; i++)
                {
                    Texts[i].text = Texts[i].text + " /";
                }
            }
            gameObject.SetActive(index!=0);
            return gameObject.activeSelf;
        }
    }
}
