/*
 * Runs a two-sided dialogue. MainStart opens the panel, and ShowNextString looks up the keys
 * strings_key + 1, 2, 3 and so on, alternating between the left and right panels. The dialogue
 * closes when a key has no translation, which shows up as GetTextByKey returning the key itself.
 * Time.timeScale is set to 0 while a line is shown and back to 1 in HidePanel. Lines longer than
 * maxLength are cut by TextCuter, and Next shows the remainder before moving on to the next line.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
namespace game
{
    public class CDialog : MonoBehaviour
    {
        /// <summary>
        /// Панель диалога
        /// </summary>
        public Panel DialogPanel;
        public GameObject LeftPanel;
        public GameObject RightPanel;
        private Image PersLeft;
        private Image PersRight;
        private Text TextLeft;
        private Text TextRight;
        private Sprite[] persSprites;
        /// <summary>
        /// ключ диалога
        /// </summary>
        private string strings_key;
        /// <summary>
        /// Номер текущей фразы
        /// </summary>
        private int current_string;
        /// <summary>
        /// Флаг того, что текст был выведен не полностью
        /// </summary>
        private bool notAllText;
        /// <summary>
        /// текст, добивка к строке
        /// </summary>
        private string textPart;
        private readonly int maxLength = 150;

        private AudioSource audioSource;
        public AudioClip WriteClip;

        private Sprite[] itemSprites;

        private bool isLeftActiv = true;
        /// <summary>
        /// Finds the panels and their "pers" portrait and "paper" text by child name.
        /// </summary>
        void Awake()
        {
            LeftPanel = DialogPanel.transform.Find("left_panel").gameObject;
            RightPanel = DialogPanel.transform.Find("right_panel").gameObject;

            PersLeft = LeftPanel.transform.Find("pers").GetComponent<Image>();
            PersRight = RightPanel.transform.Find("pers").GetComponent<Image>();
            TextLeft = LeftPanel.transform.Find("paper").GetComponentInChildren<Text>();
            TextRight = RightPanel.transform.Find("paper").GetComponentInChildren<Text>();
        }


        public void MainStart(Sprite[] _persSprites, Sprite[] _itemSprites, string _strings_key, bool _isLeftActiv)
        {
            // Each call adds another AudioSource component.
            audioSource = gameObject.AddComponent<AudioSource>();
            persSprites = _persSprites;
            if (persSprites == null)
                persSprites = new Sprite[0];

            itemSprites = _itemSprites;
            if (itemSprites == null)
                itemSprites = new Sprite[0];

            strings_key = _strings_key;
            if (strings_key == null)
                strings_key = string.Empty;

            isLeftActiv = _isLeftActiv;
            // Closes without showing anything when there is no TextReplaceController, no key, or
            // no portrait.
            if (!TextReplaceController.isInstance|| strings_key == string.Empty || persSprites.Length <= 0)
            {
                HidePanel();
                return;
            }

            RightPanel.SetActive(false);
            LeftPanel.SetActive(false);
            DialogPanel.Open();

            current_string = 0;

            // With a single portrait, forces isLeftActiv so that index 0 is used on the left.
            isLeftActiv |= persSprites.Length <= 1;

            PersLeft.sprite = persSprites[isLeftActiv ? 0 : 1];
            bool isPersRight = persSprites.Length > 1;
            PersRight.gameObject.SetActive(isPersRight);
            if(isPersRight)
                PersRight.sprite = persSprites[isLeftActiv ? 1 : 0];

            // ShowNextString flips isLeftActiv before showing, so a true value here puts the first
            // line on the left panel.
            ShowNextString();
        }


        /// <summary>
        /// Tries "&lt;name&gt;_name" first; if that has no translation, drops the last '_' part, so
        /// "hero_2" falls back to "hero_name".
        /// </summary>
        private string getNameByKey(string _name)
        {
            string nameSuffix = "_name";
            string t = TextReplaceController.GetTextByKey(_name + nameSuffix);
            if (t != (_name + nameSuffix))
                return t;

            _name = _name.Substring(0, _name.LastIndexOf('_'));
            return TextReplaceController.GetTextByKey(_name + nameSuffix);
        }
        /// <summary>
        /// Кнопка нажата
        /// </summary>
        public void Next()
        {
            // Clicks are ignored while the dialog panel is not the current one.
            if (!DialogPanel.IsCurrent)
                return;
            if (notAllText)
                ShowNextStringPart();
            else
                ShowNextString();
        }
        /// <summary>
        /// Показывает следующую строчку диалога
        /// </summary>
        private void ShowNextString()
        {
            if(WriteClip)
                CSoundManager.StartSound(this, audioSource, WriteClip,0.0f);
            // чешем номер строки
            isLeftActiv = !isLeftActiv;
            current_string++;
            
            // Example: strings_key "intro" gives the keys "intro1", "intro2" and so on.
            string current_key = strings_key + current_string;
            string current_text = current_key;
            if(TextReplaceController.isInstance)
                current_text= TextReplaceController.GetTextByKey(current_key);
            if (current_text == current_key)
            {
                HidePanel();
                // если нет последующих строчек, закрываем диалог
                return;
            }

            // текст того, кто говорит, выводим на нужную панель
            Text text = isLeftActiv ? TextRight : TextLeft;
            text.text = TextCuter(current_text);
            // Line n uses portrait n - 1. Lines numbered beyond the portrait count keep the
            // portrait already shown.
            if (current_string <= persSprites.Length)
            {
                Image image = isLeftActiv ? PersRight : PersLeft;
                image.sprite = persSprites[current_string - 1];
                image.SetNativeSize();
                // Normalises the sprite's own pivot. Example: a pivot of (50, 0) in a 100 x 200
                // rect gives (0.5, 0).
                Vector2 pivot = new Vector2(image.sprite.pivot.x / image.sprite.rect.size.x
                                            , image.sprite.pivot.y / image.sprite.rect.size.y);
                    image.rectTransform.pivot = pivot;
            }
            // показываем панель того, кто говорит
            RightPanel.SetActive(isLeftActiv);
            LeftPanel.SetActive(!isLeftActiv);

            // A "-" line is skipped at once, and the speaker side flips again.
            if (current_text == "-")
            {
                ShowNextString();
                return;
            }
            // останавливаем время, чтобы юзер успел прочитать
            Time.timeScale = 0;
        }
        /// <summary>
        /// Обрезает строку по нужным параметрам
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private string TextCuter(string text)
        {
            notAllText = text.Length > maxLength;
            if (!notAllText)
                return text;

            string symbol;
            // LastIndexOfAny searches backward from index 150. Example: a 200-character text with
            // a '.' at index 120 returns the first 120 characters plus "." and keeps the text from
            // index 121 as textPart. Without such punctuation it cuts at a comma; failing that, it
            // cuts at a space and appends "...".
            int nextStart = text.LastIndexOfAny(new char[4] { '.', '!', '?', ';' }, maxLength);
            if (nextStart < 0)
            {
                nextStart = text.LastIndexOf(',', maxLength);
                if (nextStart < 0)
                {
                    symbol = "...";
                    nextStart = text.LastIndexOf(' ', maxLength);
                }
                else
                    symbol = ",";
            }
            else
                symbol = text[nextStart].ToString();

            textPart = text.Remove(0, nextStart + 1);
            return text.Substring(0, nextStart) + symbol;
        }
        /// <summary>
        /// Добавляем в текстовое поле 
        /// </summary>
        private void ShowNextStringPart()
        {
            // TextCuter may cut the remainder again and resets notAllText. The text goes to both
            // panels because only the speaker's panel is visible.
            string text = TextCuter(textPart);
            TextLeft.text = text;
            TextRight.text = text;
        }
        public void HidePanel()
        {
            StopAllCoroutines();
            // Restores normal time after the pause set in ShowNextString.
            Time.timeScale = 1;
            DialogPanel.Close();
        }
    }
}
