// Stand-in for the player's device: one typed command a line in place of mouse, keyboard and
// screen. Each command runs at least one frame of StandIn.Engine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace StandIn {
    public static class Device {
        public static void Run (string line) {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) {
                return;
            }
            string rest = string.Join(" ", words.Skip(1));
            switch (words[0]) {
            case "click":
            case "drag":
                Pointer(words);
                break;
            case "key":
                if (Enum.TryParse(rest, true, out KeyCode key)) {
                    Input.keys.Add(key);
                } else {
                    Console.WriteLine("no key " + rest);
                }
                Engine.Frame();
                Input.keys.Clear();
                break;
            case "button":
                GUI.pressed = rest;
                Engine.Frame();
                GUI.pressed = null;
                break;
            case "wait":
                int frames = (int)Math.Round(double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture) / Engine.FrameTime);
                for (int i = 0; i < Math.Max(1, frames); i++) {
                    Engine.Frame();
                }
                break;
            case "show":
                Engine.Frame();
                Show(rest == "" ? null : rest);
                break;
            default:
                Console.WriteLine("unknown command: " + words[0] + " (click, drag, key, button, wait, show)");
                break;
            }
        }

        static GameObject Find (string name, int nth) =>
            Engine.objects.Where(o => o.name == name && o.activeInHierarchy).Skip(nth - 1).FirstOrDefault();

        // click NAME [N]: down, a frame, up. drag NAME DX: down, then DX pixels over 10 frames,
        // dragging in nine and let go while still moving in the tenth, as a flick does.
        static void Pointer (string[] words) {
            bool drag = words[0] == "drag";
            int number = 1;
            bool counted = words.Length > 2 && int.TryParse(words[^1], out number);
            string name = string.Join(" ", words.Skip(1).Take(words.Length - (counted ? 2 : 1)));
            GameObject target = Find(name, drag ? 1 : Math.Max(1, number));
            if (target == null) {
                Console.WriteLine("no active object named " + name);
                Engine.Frame();
                return;
            }
            Camera cam = Camera.main ?? Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            Input.mousePosition = cam == null ? Vector3.zero : cam.WorldToScreenPoint(target.transform.position);
            Mouse(target, "OnMouseDown");
            for (int i = 0; drag && i < 10; i++) {
                Input.mousePosition += new Vector3(number / 10f, 0, 0);
                if (i < 9) {
                    Mouse(target, "OnMouseDrag");
                }
            }
            Input.fireUp = true;
            Mouse(target, "OnMouseUp");
            Input.fireUp = false;
        }

        /// <summary>
        /// Unity chooses the object that gets OnMouseDown, OnMouseDrag and OnMouseUp by casting a
        /// ray from the pointer into the scene and taking the collider it hits; this stub has no
        /// raycast or colliders and hands the message straight to the object found by name,
        /// whatever the pointer position.
        /// </summary>
        static void Mouse (GameObject target, string message) {
            Engine.mouseTarget = target;
            Engine.mouseMessage = message;
            Engine.Frame();
            Engine.mouseTarget = null;
        }

        // show [NAME]: the scene, the GUI drawn, then the active objects, indented by depth.
        static void Show (string name) {
            Console.WriteLine(FormattableString.Invariant($"scene {Engine.sceneName} ({Engine.sceneIndex}), time scale {Time.timeScale}, volume {AudioListener.volume}"));
            if (GUI.drawn.Count > 0) {
                Console.WriteLine("gui: " + string.Join(" | ", GUI.drawn));
            }
            IEnumerable<GameObject> roots = name == null
                ? Engine.objects.Where(o => o.transform.parent == null && o.activeSelf)
                : new[] { Find(name, 1) }.Where(o => o != null);
            foreach (GameObject root in roots) {
                Print(root.transform, 0);
            }
        }

        static void Print (Transform t, int depth) {
            GameObject o = t.gameObject;
            string line = new string(' ', depth * 2) + o.name + " " + t.position;
            TextMesh text = o.GetComponent<TextMesh>();
            if (text != null) {
                line += " \"" + text.text + "\"";
            }
            if (o.GetComponent<SpriteRenderer>() != null) {
                line += " " + o.GetComponent<SpriteRenderer>().color;
            }
            Animation anim = o.GetComponent<Animation>();
            if (anim?.lastPlayed != null) {
                line += " anim:" + anim.lastPlayed + (anim.isPlaying ? " (playing)" : "");
            }
            if (o.GetComponent<Animator>()?.state != null) {
                line += " anim:" + o.GetComponent<Animator>().state;
            }
            foreach (AudioSource s in o.components.OfType<AudioSource>().Where(s => s.isPlaying)) {
                line += " sound:" + s.clip?.name + (s.loop ? " (loop)" : "");
            }
            Console.WriteLine(line);
            foreach (Transform child in t.children.Where(c => c.gameObject.activeSelf)) {
                Print(child, depth + 1);
            }
        }
    }
}
