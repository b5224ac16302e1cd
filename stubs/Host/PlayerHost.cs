// The player host: does Unity's part for this game. It creates the start object "AppStart" with
// the named components, runs frames at 60 a second on a 750 x 1334 portrait screen, delivers
// touches, and prints what the screen shows. Commands, one a line:
//   wait SECONDS | frames N | click PATH | swipe left|right|up|down | tap X Y | dump [PATH] | # comment
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace PlayerHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Host host = new Host(Console.Out);
            host.Start(args.Length > 0 ? args : new[] { "AppStart" });
            string line;
            while ((line = Console.In.ReadLine()) != null)
                host.Run(line);
            return 0;
        }
    }

    public class Host
    {
        readonly TextWriter output;

        public Host(TextWriter output)
        {
            this.output = output;
        }

        public void Start(params string[] componentNames)
        {
            GameObject start = new GameObject("AppStart");
            foreach (string name in componentNames)
            {
                Type type = typeof(Host).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                if (type == null)
                    throw new ArgumentException("no component " + name);
                start.AddComponent(type);
            }
            Engine.Frame();
        }

        public void RunScript(string script)
        {
            foreach (string line in script.Split('\n'))
                Run(line);
        }

        public void Run(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return;
            switch (words[0])
            {
                case "wait":
                    Frames((int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) / Engine.FrameTime));
                    break;
                case "frames":
                    Frames(int.Parse(words[1]));
                    break;
                case "click":
                    Click(words[1]);
                    break;
                case "swipe":
                    Swipe(words[1]);
                    break;
                case "tap":
                    Vector2 at = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                    Touch(EventType.MouseDown, at);
                    Touch(EventType.MouseUp, at);
                    break;
                case "dump":
                    output.Write(Dump(words.Length > 1 ? words[1] : null));
                    break;
                default:
                    output.WriteLine("unknown command: " + line.Trim());
                    break;
            }
        }

        static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Engine.Frame();
        }

        // The active object whose path ends with PATH gets OnClick; of several, the last in
        // hierarchy order.
        public void Click(string path)
        {
            GameObject target = FindLast(path);
            if (target == null)
                output.WriteLine("click: no active object " + path);
            else
                target.SendMessage("OnClick");
            Engine.Frame();
        }

        // Press at the screen centre, drag 100 px that way, release.
        public void Swipe(string direction)
        {
            Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Vector2 step;
            switch (direction)
            {
                case "left": step = new Vector2(-100f, 0f); break;
                case "right": step = new Vector2(100f, 0f); break;
                case "up": step = new Vector2(0f, -100f); break;
                case "down": step = new Vector2(0f, 100f); break;
                default:
                    output.WriteLine("swipe: no direction " + direction);
                    return;
            }
            Touch(EventType.MouseDown, centre);
            Touch(EventType.MouseDrag, centre + step);
            Touch(EventType.MouseUp, centre + step);
        }

        // One touch event at a point counted from the top left, then a frame.
        static void Touch(EventType type, Vector2 at)
        {
            Input.mousePosition = new Vector3(at.x, Screen.height - at.y, 0f);
            Engine.SendGUIEvent(new Event { type = type, mousePosition = at });
            Engine.Frame();
        }

        public static GameObject FindLast(string path)
        {
            GameObject found = null;
            foreach (GameObject root in Engine.Roots)
                Walk(root, root.name, (go, goPath) =>
                {
                    if (goPath == path || goPath.EndsWith("/" + path))
                        found = go;
                });
            return found;
        }

        static void Walk(GameObject go, string path, Action<GameObject, string> visit)
        {
            if (!go.activeSelf)
                return;
            visit(go, path);
            foreach (Transform child in go.transform)
                Walk(child.gameObject, path + "/" + child.name, visit);
        }

        // The active objects under PATH (all when none), one line each, indented by depth.
        public static string Dump(string path)
        {
            StringBuilder text = new StringBuilder();
            List<GameObject> tops = new List<GameObject>();
            if (path == null)
                tops.AddRange(Engine.Roots.Where(r => r.activeSelf));
            else if (FindLast(path) != null)
                tops.Add(FindLast(path));
            foreach (GameObject top in tops)
                DumpObject(top, 0, text);
            GUI.DrawnButtons.Clear();
            Engine.SendGUIEvent(new Event { type = EventType.Repaint });
            foreach (string button in GUI.DrawnButtons)
                text.AppendLine("GUI " + button);
            return text.ToString();
        }

        static void DumpObject(GameObject go, int depth, StringBuilder text)
        {
            text.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is UILabel label)
                    text.Append(" label=\"").Append(label.text.Replace("\n", "\\n")).Append('"');
                if (c is UISprite sprite)
                    text.Append(" sprite=").Append(sprite.spriteName).Append(sprite.atlas != null ? "@" + sprite.atlas.name : "");
                if (c is UITexture texture && texture.mainTexture != null)
                    text.Append(" texture=").Append(texture.mainTexture.name);
                if (c is UIRect rect && rect.alpha < 1f)
                    text.Append(" alpha=").Append(rect.alpha.ToString("0.00", CultureInfo.InvariantCulture));
                if (c is AudioSource audio && audio.clip != null)
                    text.Append(" audio=").Append(audio.clip.name).Append(audio.isPlaying ? " playing" : " stopped");
            }
            text.AppendLine();
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf)
                    DumpObject(child.gameObject, depth + 1, text);
        }
    }
}
