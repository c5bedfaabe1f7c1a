// The typed commands that stand for looking at the screen and touching it.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace GameHost
{
    public static class Commands
    {
        /// <summary>
        /// Runs one command line; returns the seconds to let pass before the next one (wait), else 0.
        /// </summary>
        public static float Run(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return 0f;
            switch (parts[0])
            {
                case "look":
                    Console.Write(Look());
                    return 0f;
                case "tap":
                    if (parts.Length < 2 || !Tap(line.Trim().Substring(4).Trim()))
                        Console.WriteLine("No such button on the screen.");
                    return 0f;
                case "type":
                    if (parts.Length < 2 || !Type(parts[1], parts.Length > 2 ? parts[2] : ""))
                        Console.WriteLine("No such input on the screen.");
                    return 0f;
                case "move":
                    return Move(parts.Length > 1 ? line.Trim().Substring(4) : "");
                case "touch":
                    return Touch(parts.Length > 1 ? line.Trim().Substring(5).Trim() : "");
                case "wait":
                    float seconds;
                    return parts.Length > 1 && float.TryParse(parts[1], System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture, out seconds) ? seconds : 1f;
                case "quit":
                    UnityEngine.Host.Quit();
                    return 0f;
                default:
                    Console.WriteLine("Commands: look | tap <button> | type <input> <text> | move <dx> <dy> <seconds> | touch <x> <y> | touch <object> | wait <seconds> | quit");
                    return 0f;
            }
        }

        /// <summary>
        /// A finger's drag on the left half of the screen (where the player's movement is steered): down at its middle,
        /// dx, dy pixels away (right, up) for the seconds given, then lifted; the next command waits for it.
        /// </summary>
        static float Move(string args)
        {
            string[] values = args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var numbers = new float[3];
            for (int i = 0; i < 3; i++)
                if (values.Length != 3 || !float.TryParse(values[i], System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out numbers[i]))
                {
                    Console.WriteLine("move <dx> <dy> <seconds>");
                    return 0f;
                }
            var from = new Vector2(Screen.width * 0.25f, Screen.height * 0.5f);
            UnityEngine.Host.Drag(from, from + new Vector2(numbers[0], numbers[1]), numbers[2]);
            return numbers[2];
        }

        /// <summary>
        /// A finger put down and lifted at a point of the screen (x, y pixels from its bottom left), or on the 3D object of
        /// that name (its object's name, or a creature's name): at the middle of its collider as the main camera shows it.
        /// The next command waits for the finger to be lifted.
        /// </summary>
        static float Touch(string args)
        {
            string[] values = args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            float x, y;
            Vector3 point;
            if (values.Length == 2 && float.TryParse(values[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x)
                && float.TryParse(values[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out y))
                point = new Vector3(x, y, 0f);
            else if (!OnScreen(args, out point))
                return 0f;
            UnityEngine.Host.Drag(point, point, 0f);
            return 0.1f;
        }

        static bool OnScreen(string name, out Vector3 point)
        {
            point = Vector3.zero;
            Camera camera = Camera.main;
            foreach (GameObject go in UnityEngine.Host.AllObjects())
            {
                if (!go.activeInHierarchy || (go.name != name && !IsCreature(go, name)))
                    continue;
                foreach (Collider collider in go.GetComponents<Collider>())
                {
                    if (!collider.enabled || collider.isTrigger || camera == null)
                        continue;
                    Vector3 view = camera.WorldToViewportPoint(collider.bounds.center);
                    if (view.z <= 0f || view.x < 0f || view.x > 1f || view.y < 0f || view.y > 1f)
                    {
                        Console.WriteLine("It is not on the screen.");
                        return false;
                    }
                    point = camera.ViewportToScreenPoint(view);
                    Console.WriteLine("Touched at " + (int)point.x + " " + (int)point.y + ".");
                    return true;
                }
            }
            Console.WriteLine("No such object in the world.");
            return false;
        }

        static bool IsCreature(GameObject go, string name)
        {
            foreach (Assets.Script.Engine.CreatureScript creature in go.GetComponents<Assets.Script.Engine.CreatureScript>())
                if (creature.Name == name)
                    return true;
            return false;
        }

        /// <summary>
        /// What the screen shows (an object faded out to nothing is not): each active button (<name> and the text of its labels, "(disabled)" when it cannot be
        /// pressed), each active input ([name: value]) and the text of each other active label that has any, in the order
        /// the objects were made. Components are looked up without GetComponent, which fills a blank prefab's object
        /// with whatever is asked for.
        /// </summary>
        public static string Look()
        {
            var text = new StringBuilder();
            var shown = new HashSet<UILabel>();
            foreach (GameObject go in UnityEngine.Host.AllObjects())
            {
                if (!go.activeInHierarchy || !Opaque(go))
                    continue;
                // NGUI's isEnabled turns a button without a collider (all of the stand-in's) off as a component: still drawn.
                var button = Own<UIButton>(go) ?? System.Linq.Enumerable.FirstOrDefault(go.GetComponents<UIButton>());
                if (button != null)
                {
                    text.Append("<").Append(go.name).Append(">");
                    foreach (UILabel label in go.GetComponentsInChildren<UILabel>())
                        if (shown.Add(label) && label.enabled && Drawn(label).Length > 0)
                            text.Append(" ").Append(Drawn(label));
                    text.AppendLine(button.isEnabled ? "" : " (disabled)");
                    continue;
                }
                var input = Own<UIInput>(go);
                if (input != null)
                {
                    foreach (UILabel label in go.GetComponentsInChildren<UILabel>())
                        shown.Add(label);
                    text.Append("[").Append(go.name).Append(": ").Append(input.value).AppendLine("]");
                    continue;
                }
                var own = Own<UILabel>(go);
                if (own != null && !shown.Contains(own) && Drawn(own).Length > 0)
                    text.AppendLine(Drawn(own));
            }
            return text.ToString();
        }

        // Not faded out: the alphas of the widgets and panels it is in (its own too) multiply, as NGUI draws them.
        static bool Opaque(GameObject go)
        {
            float alpha = 1f;
            foreach (UIRect rect in go.GetComponentsInParent<UIRect>(true))
                alpha *= rect.alpha;
            return alpha > 0.001f;
        }

        // The object's own enabled component of that type, if it has one.
        static T Own<T>(GameObject go) where T : Behaviour
        {
            foreach (T component in go.GetComponents<T>())
                if (component.enabled)
                    return component;
            return null;
        }

        // The label's text as drawn, on one line: its color and style codes ([febd09], [-], [b]) are not shown.
        static string Drawn(UILabel label)
        {
            return NGUIText.StripSymbols(label.text).Replace("\r", "").Replace("\n", " / ").Trim();
        }

        /// <summary>
        /// A touch on the active button of that name (any active object of that name when no button has it). Of several:
        /// "parent/name" takes the one under a parent of that name (more levels: "a/b/name"), "name@text" the one whose
        /// labels show that text.
        /// </summary>
        public static bool Tap(string name)
        {
            string text = null;
            int at = name.IndexOf('@');
            if (at >= 0)
            {
                text = name.Substring(at + 1).Trim();
                name = name.Substring(0, at).Trim();
            }
            string[] path = name.Split('/');
            GameObject target = null;
            foreach (GameObject go in UnityEngine.Host.AllObjects())
                if (Matches(go, path) && go.activeInHierarchy && (target == null || Own<UIButton>(go) != null)
                    && (text == null || Shows(go, text)))
                    target = go;
            return target != null && UICamera.Tap(target);
        }

        // The object's name is the path's last part, and its parents' names the parts before it.
        static bool Matches(GameObject go, string[] path)
        {
            Transform t = go.transform;
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != path[i])
                    return false;
            return true;
        }

        static bool Shows(GameObject go, string text)
        {
            foreach (UILabel label in go.GetComponentsInChildren<UILabel>())
                if (label.enabled && Drawn(label).Contains(text))
                    return true;
            return false;
        }

        /// <summary>
        /// Typed text in the active input of that name, then Enter (the keyboard closes and submits it).
        /// </summary>
        public static bool Type(string name, string value)
        {
            foreach (GameObject go in UnityEngine.Host.AllObjects())
            {
                var input = Own<UIInput>(go);
                if (go.name == name && go.activeInHierarchy && input != null)
                {
                    UICamera.selectedObject = go;
                    input.value = value;
                    input.Submit();
                    return true;
                }
            }
            return false;
        }
    }
}
