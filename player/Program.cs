/*
 * Turns lines of standard input into what a player would do, with Host standing in for the engine
 * loop. Run splits each line into a command word and one argument. Paths for tap and show go
 * through Resolve, whose number segments are the same child indices Describe prints, so a line of
 * show output gives the next segment of a tap path. Walk feeds both the listing and the final
 * pause broadcast.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The console player: does the engine's part. It loads TitleScene, runs one frame after each
    /// command read from standard input, and at the end of input pauses the game as a quit would.
    /// </summary>
    public static class Program
    {
        private const string Usage = "commands: wait SECONDS | tap PATH | key escape | show [PATH] | page JSON | pagenav URL";

        public static void Main()
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            // Builders must be registered first, because activating a scene looks its builder up
            // by name and an unknown name throws.
            Scenes.Register();
            SceneManager.LoadSceneAsync("TitleScene");
            // A new load activates on the next frame, so this frame builds and wakes TitleScene
            // and runs its first Start and Update.
            Host.Frame();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Run(line.Trim());
                Host.Frame();
            }
            // The list is copied first because pause handlers may change the hierarchy while the
            // loop runs. Send only reaches methods that take a single bool.
            foreach (var go in Walk(null).ToList())
            {
                Host.Send(go, "OnApplicationPause", true);
            }
        }

        public static void Run(string line)
        {
            // Splitting at the first space keeps the argument whole: page {"a": 1} gives the
            // command page and the argument {"a": 1}.
            var words = line.Split(' ', 2);
            var arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "":
                    break;
                case "wait":
                    var clock = Stopwatch.StartNew();
                    // The invariant culture reads 0.5 as half a second under any locale; text that
                    // is not a number throws FormatException.
                    var seconds = double.Parse(arg, CultureInfo.InvariantCulture);
                    // Host.Frame measures real time, so wait 1 runs about thirty frames of roughly
                    // 33 ms each, and Main adds one more afterwards.
                    while (clock.Elapsed.TotalSeconds < seconds)
                    {
                        Thread.Sleep(33);
                        Host.Frame();
                    }
                    break;
                case "tap":
                    Tap(arg);
                    break;
                // Any other key falls to the usage line. The press reaches the game in the frame
                // Main runs next, the only frame in which Input.down holds it.
                case "key" when arg == "escape":
                    Host.PressKey(KeyCode.Escape);
                    break;
                case "show":
                    // Resolve has already printed its error when it returns null, so nothing is
                    // listed then; an empty argument lists every root.
                    var top = arg == "" ? null : Resolve(arg);
                    if (arg == "" || top != null)
                    {
                        foreach (var go in Walk(top))
                        {
                            Console.WriteLine(Describe(go));
                        }
                    }
                    break;
                case "page":
                case "pagenav":
                    var page = UnityEngine.Object.FindObjectOfType<WebViewObject>();
                    if (page == null)
                    {
                        Console.WriteLine("no web page is open");
                    }
                    else if (words[0] == "page")
                    {
                        page.ReceivePageMessage(arg);
                    }
                    else
                    {
                        page.LoadURL(arg);
                    }
                    break;
                default:
                    Console.WriteLine(Usage);
                    break;
            }
        }

        /// <summary>
        /// A path starts at a root's name; a number picks that child index.
        /// </summary>
        public static Transform Resolve(string path)
        {
            // Example: GameUI/3/Text takes the first root named GameUI, then its fourth child,
            // then that child's child named Text. A number segment is always read as an index, so
            // a child whose name is a number can be reached only by its position.
            Transform current = null;
            foreach (var part in path.Split('/'))
            {
                if (current == null)
                {
                    current = Host.roots.FirstOrDefault(r => r.name == part)?.transform;
                }
                else if (int.TryParse(part, out var index))
                {
                    // An index out of range gives null and ends in the not-found message, without
                    // calling GetChild.
                    current = index >= 0 && index < current.childCount ? current.GetChild(index) : null;
                }
                else
                {
                    current = current.Find(part);
                }
                if (current == null)
                {
                    Console.WriteLine("no object " + path);
                    return null;
                }
            }
            return current;
        }

        /// <summary>
        /// Clicks an interactable button, else sends a sprite's OnMouseUpAsButton.
        /// </summary>
        private static void Tap(string path)
        {
            var target = Resolve(path);
            if (target == null)
            {
                return;
            }
            var button = target.GetComponent<Button>();
            // A hidden object is reported as not active even when it also holds a disabled button.
            if (!target.gameObject.activeInHierarchy)
            {
                Console.WriteLine("cannot tap " + path + ": not active");
            }
            else if (button != null && !button.interactable)
            {
                Console.WriteLine("cannot tap " + path + ": button not interactable");
            }
            else if (button != null)
            {
                // A failing click handler is logged rather than allowed to end the command loop.
                try
                {
                    button.onClick.Invoke();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError(e);
                }
            }
            else if (!Host.Send(target.gameObject, "OnMouseUpAsButton"))
            {
                Console.WriteLine("cannot tap " + path + ": nothing to tap there");
            }
        }

        /// <summary>
        /// The active objects under the transform (all roots without one), depth first.
        /// </summary>
        private static IEnumerable<GameObject> Walk(Transform top)
        {
            var tops = top == null ? Host.roots.Select(r => r.transform).ToList() : new List<Transform> { top };
            return tops.SelectMany(WalkActive);
        }

        private static IEnumerable<GameObject> WalkActive(Transform t)
        {
            // An inactive object prunes its whole subtree, because every object below it is
            // inactive in the hierarchy too.
            if (!t.gameObject.activeInHierarchy)
            {
                yield break;
            }
            yield return t.gameObject;
            foreach (Transform child in t)
            {
                foreach (var item in WalkActive(child))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// One line: indent, child index, name, then what the object shows.
        /// </summary>
        private static string Describe(GameObject go)
        {
            var depth = 0;
            // Depth counts ancestors, so an object two levels under a root gets four spaces of
            // indent.
            for (var t = go.transform.parent; t != null; t = t.parent)
            {
                depth++;
            }
            var parent = go.transform.parent;
            // A root's index is its position in Host.roots; a child's index is its position under
            // its parent.
            var index = parent == null ? Host.roots.ToList().IndexOf(go) : Enumerable.Range(0, parent.childCount).First(i => parent.GetChild(i) == go.transform);
            var parts = new List<string> { new string(' ', depth * 2) + index + " " + go.name };
            var text = go.GetComponent<Text>();
            var mesh = go.GetComponent<TextMesh>();
            var image = go.GetComponent<Image>();
            var sprite = go.GetComponent<SpriteRenderer>();
            var button = go.GetComponent<Button>();
            if (text != null)
            {
                parts.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
            }
            if (mesh != null && mesh.color.a > 0)
            {
                parts.Add("\"" + mesh.text + "\"");
            }
            if (image != null && image.sprite != null)
            {
                parts.Add("sprite=" + image.sprite.name);
            }
            // Fill is shown only below full and rounded to two decimals: 0.456 prints as
            // fill=0.46.
            if (image != null && image.fillAmount < 1)
            {
                parts.Add("fill=" + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            }
            if (sprite != null && sprite.sprite != null)
            {
                parts.Add("sprite=" + sprite.sprite.name);
            }
            if (button != null)
            {
                parts.Add(button.interactable ? "[button]" : "[button off]");
            }
            return string.Join(" ", parts);
        }
    }
}
