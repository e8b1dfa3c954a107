using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The typed commands: frames N, seconds S, key/hold/release NAME (a KeyCode), click/rclick/hover
    /// PATH, type PATH TEXT (into an InputField, or a number onto a Slider or a Dropdown), load SCENE, print [PATH],
    /// quit. PATH is an object's name or its path from a root ("a/b/c"). Blank lines and lines
    /// starting with '#' are skipped.
    /// </summary>
    public static class Commands
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>Runs one command line; false when the program is to end.</summary>
        public static bool Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line[0] == '#')
                return true;
            Console.WriteLine("> " + line);

            int space = line.IndexOf(' ');
            string name = space < 0 ? line : line.Substring(0, space);
            string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();

            switch (name)
            {
            case "quit":
                return false;
            case "frames":
                Host.Frames(int.Parse(arg, Inv));
                break;
            case "seconds":
                Host.RunSeconds(float.Parse(arg, Inv));
                break;
            case "key":
                // The press's frame, then one that sees the key released.
                Host.Press(Key(arg));
                Host.Frames(2);
                break;
            case "hold":
                Host.KeyDown(Key(arg));
                Host.Frame();
                break;
            case "release":
                Host.KeyUp(Key(arg));
                Host.Frame();
                break;
            case "click":
            case "rclick":
            {
                GameObject go = Find(arg);
                if (go)
                {
                    PointAt(go);
                    Host.Click(go, name == "click" ? 0 : 1);
                }
                break;
            }
            case "hover":
            {
                GameObject go = Find(arg);
                if (go)
                {
                    PointAt(go);
                    Host.Pointed = go;
                    Host.Frame();
                }
                break;
            }
            case "type":
            {
                int cut = arg.IndexOf(' ');
                GameObject go = Find(cut < 0 ? arg : arg.Substring(0, cut));
                string text = cut < 0 ? string.Empty : arg.Substring(cut + 1);
                if (go && go.GetComponent<Slider>())
                    go.GetComponent<Slider>().value = float.Parse(text, Inv);
                else if (go && go.GetComponent<Dropdown>())
                    go.GetComponent<Dropdown>().value = int.Parse(text, Inv);
                else if (go)
                    Host.TypeText(go.GetComponent<InputField>(), text);
                break;
            }
            case "load":
                // As the game moves: CSceneManager hands a level's number on.
                if (game.CSceneManager.Instance)
                    game.CSceneManager.Instance.moveToScene(arg, false);
                else
                    Host.LoadScene(arg);
                Host.Frame();
                break;
            case "print":
                if (arg.Length == 0)
                {
                    Console.WriteLine(string.Format(Inv, "scene {0}, time {1:0.00}, time scale {2:0.##}, cursor {3}, full screen {4}",
                        SceneManager.GetActiveScene().name, Time.unscaledTime, Time.timeScale, Cursor.texture ? Cursor.texture.name : "system", Screen.fullScreen));
                    foreach (GameObject root in Host.Roots())
                        Print(root.transform, 1);
                }
                else
                {
                    GameObject go = Find(arg);
                    if (go)
                        Print(go.transform, 1);
                }
                break;
            default:
                Console.WriteLine("unknown command: " + name);
                break;
            }
            return true;
        }

        /// <summary>The pointer moves over the object, as the main camera sees it.</summary>
        static void PointAt(GameObject go)
        {
            if (Camera.main)
                Host.MousePosition = Camera.main.WorldToScreenPoint(go.transform.position);
        }

        static KeyCode Key(string name)
        {
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        /// <summary>By name, by path from a root, or else by the end of its path ("Panel/Ok").</summary>
        static GameObject Find(string path)
        {
            int hash = path.LastIndexOf('#');
            if (hash > 0)
            {
                GameObject parent = Find(path.Substring(0, hash));
                int index = int.Parse(path.Substring(hash + 1));
                return parent && index < parent.transform.childCount ? parent.transform.GetChild(index).gameObject : null;
            }
            GameObject go = Host.Find(path);
            foreach (GameObject root in Host.Roots())
            {
                if (!go)
                    go = FindByPathEnd(root.transform, "/" + path.Trim('/'));
            }
            if (!go)
                Console.WriteLine("no object: " + path);
            return go;
        }

        static GameObject FindByPathEnd(Transform t, string pathEnd)
        {
            if (PathOf(t).EndsWith(pathEnd, StringComparison.Ordinal))
                return t.gameObject;
            for (int i = 0; i < t.childCount; i++)
            {
                GameObject go = FindByPathEnd(t.GetChild(i), pathEnd);
                if (go)
                    return go;
            }
            return null;
        }

        static string PathOf(Transform t)
        {
            return t.parent ? PathOf(t.parent) + "/" + t.name : "/" + t.name;
        }

        /// <summary>One line per active object, indented by depth, with what it shows.</summary>
        static void Print(Transform t, int depth)
        {
            if (!t.gameObject.activeSelf)
                return;
            Console.WriteLine(new string(' ', depth * 2) + t.name + Describe(t.gameObject));
            for (int i = 0; i < t.childCount; i++)
                Print(t.GetChild(i), depth + 1);
        }

        /// <summary>The sprite's name, or its size when it has none (a sprite made from a file).</summary>
        static string SpriteName(Sprite sprite)
        {
            if (!sprite)
                return "none";
            if (sprite.name.Length > 0)
                return sprite.name;
            return string.Format(Inv, "({0}x{1})", sprite.rect.width, sprite.rect.height);
        }

        static string Number(float value)
        {
            return Mathf.Abs(value) < 1e6f ? (value + 0f).ToString("0.##", Inv) : value.ToString("0.#e0", Inv);
        }

        /// <summary>Numbers as "(x, y, ...)".</summary>
        static string Numbers(params float[] values)
        {
            return "(" + string.Join(", ", Array.ConvertAll(values, Number)) + ")";
        }

        static string Describe(GameObject go)
        {
            var sb = new StringBuilder();
            Text text = go.GetComponent<Text>();
            if (text)
                sb.Append(" text=\"").Append((text.text ?? string.Empty).Replace("\n", "\\n")).Append('"');
            InputField input = go.GetComponent<InputField>();
            if (input)
                sb.Append(" input=\"").Append(input.text).Append('"');
            Image image = go.GetComponent<Image>();
            if (image)
            {
                sb.Append(" image=").Append(SpriteName(image.sprite));
                if (!image.enabled)
                    sb.Append(" hidden");
                if (image.fillAmount < 1)
                    sb.AppendFormat(Inv, " fill={0:0.00}", image.fillAmount);
                if (image.color.a < 1)
                    sb.AppendFormat(Inv, " alpha={0:0.00}", Mathf.Clamp01(image.color.a));
            }
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            if (sprite)
                sb.Append(" sprite=").Append(SpriteName(sprite.sprite));
            if (sprite && sprite.color != Color.white)
                sb.Append(" color=").Append(sprite.color);
            Renderer renderer = go.GetComponent<Renderer>();
            if (renderer)
                foreach (string property in Host.PropertyBlock(renderer))
                    sb.Append(' ').Append(property);
            if (renderer && renderer.sharedMaterial)
                foreach (string property in Host.MaterialValues(renderer.sharedMaterial))
                    sb.Append(" material.").Append(property);
            MeshFilter filter = go.GetComponent<MeshFilter>();
            if (filter && filter.sharedMesh)
                sb.Append(" mesh=").Append(filter.sharedMesh.vertices.Length).Append(" vertices/").Append(filter.sharedMesh.triangles.Length / 3).Append(" triangles");
            Animator animator = go.GetComponent<Animator>();
            if (animator)
            {
                sb.Append(animator.enabled ? " animator" : " animator off");
                string[] states = Host.AnimatorStates(animator);
                for (int layer = 0; layer < states.Length; layer++)
                    sb.Append(layer == 0 ? "=" : ",").Append(states[layer]).Append('@').Append(Number(animator.GetCurrentAnimatorStateInfo(layer).normalizedTime));
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle)
                sb.Append(toggle.isOn ? " on" : " off");
            Slider slider = go.GetComponent<Slider>();
            if (slider)
                sb.AppendFormat(Inv, " value={0:0.00}", slider.value);
            Selectable selectable = go.GetComponent<Selectable>();
            if (selectable && !selectable.interactable)
                sb.Append(" disabled");
            ScrollRect scroll = go.GetComponent<ScrollRect>();
            if (scroll)
                sb.AppendFormat(Inv, " velocity=({0:0}, {1:0}) sensitivity={2:0.##}", scroll.velocity.x + 0f, scroll.velocity.y + 0f, scroll.scrollSensitivity);
            AudioSource audio = go.GetComponent<AudioSource>();
            if (audio)
                sb.AppendFormat(Inv, " audio={0} volume={1:0.00}{2}", audio.clip ? audio.clip.name : "none", audio.volume, audio.isPlaying ? " playing" : string.Empty);
            RectTransform rect = go.transform as RectTransform;
            Vector2 pos = rect ? rect.anchoredPosition : (Vector2)go.transform.localPosition;
            float depth = go.transform.localPosition.z;
            if (pos != Vector2.zero || depth != 0)
                sb.Append(" at ").Append(depth != 0 ? Numbers(pos.x, pos.y, depth) : Numbers(pos.x, pos.y));
            Vector3 turn = go.transform.localRotation.eulerAngles;
            if (turn != Vector3.zero)
                sb.Append(" turned ").Append(Numbers(turn.x, turn.y, turn.z));
            Vector3 scale = go.transform.localScale;
            if (scale != Vector3.one)
                sb.Append(" scale ").Append(Numbers(scale.x, scale.y, scale.z));
            return sb.ToString();
        }
    }
}
