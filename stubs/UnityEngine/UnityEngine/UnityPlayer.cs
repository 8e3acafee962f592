/*
 * Stand-in for Unity's player, its input devices and its renderer: plays a scene root from typed
 * commands (click, rclick, drag, key, choose) and prints the screen, one line for each active
 * object that shows a text, shows a sprite or takes clicks: `path: "text" [sprite] *`.
 */
using System;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace UnityEngine
{
    public sealed class UnityPlayer
    {
        private readonly GameObject root;

        // Starts the player anew on the scene root: activates it, so that Awake, OnEnable and
        // Start run, and runs frames until nothing runs.
        public UnityPlayer(GameObject root)
        {
            this.root = root;
            Engine.Restart(root);
            root.SetActive(true);
            Engine.RunUntilIdle();
        }

        public static void Play(GameObject root, TextReader input, TextWriter output)
        {
            UnityPlayer player = new UnityPlayer(root);
            output.Write(player.Screen());
            string command;
            while ((command = input.ReadLine()) != null)
            {
                if (command.Trim().Length > 0)
                {
                    output.WriteLine("> " + command.Trim());
                    output.Write(player.Run(command));
                }
            }
        }

        // Does one command, runs frames until nothing runs, and returns what the player prints:
        // a line for a command that went nowhere, then the screen.
        public string Run(string command)
        {
            string message = Execute(command.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            Engine.RunUntilIdle();
            return (message == null ? "" : message + "\n") + Screen();
        }

        public string Screen()
        {
            StringBuilder screen = new StringBuilder();
            foreach (Transform child in root.transform)
            {
                Print(child.gameObject, "", screen);
            }
            return screen.ToString();
        }

        // The first active object, in the order of the screen, whose path ends with the given
        // one; a number in it stands for the child at that index.
        public GameObject Find(string path)
        {
            return Find(root, path.Split('/'));
        }

        private string Execute(string[] words)
        {
            string verb = words.Length > 0 ? words[0] : "";
            int count = verb == "drag" || verb == "choose" ? 3 : 2;
            if (words.Length != count || (verb != "click" && verb != "rclick" && verb != "drag" && verb != "key" && verb != "choose"))
            {
                return "commands: click PATH, rclick PATH, drag FROM TO, key ACTION, choose PATH N";
            }
            if (verb == "key")
            {
                PlayerInput playerInput = Object.FindObjectOfType<PlayerInput>();
                bool received = playerInput != null && Engine.SendMessage(playerInput.gameObject, "On" + words[1], new InputValue(true));
                return received ? null : $"no action {words[1]}";
            }
            // Unity's event system picks the target by raycasting the pointer position against
            // raycast-target graphics, topmost first. Here the target is found by path instead, so
            // an object drawn over it does not catch the click.
            GameObject target = Find(words[1]);
            if (target == null)
            {
                return $"no object {words[1]}";
            }
            switch (verb)
            {
                case "click":
                    Click(target, PointerEventData.InputButton.Left);
                    return null;
                case "rclick":
                    Click(target, PointerEventData.InputButton.Right);
                    return null;
                case "drag":
                    GameObject dropTarget = Find(words[2]);
                    if (dropTarget == null)
                    {
                        return $"no object {words[2]}";
                    }
                    Drag(target, dropTarget);
                    return null;
                default:
                    TMP_Dropdown dropdown = target.GetComponent<TMP_Dropdown>();
                    if (dropdown == null || !int.TryParse(words[2], out int option))
                    {
                        return $"no dropdown option {words[1]} {words[2]}";
                    }
                    dropdown.value = option;
                    return null;
            }
        }

        // As Unity's event system does: enter, down, up on the pressed object, click when the
        // pressed object is the one that handles clicks, exit.
        private static void Click(GameObject target, PointerEventData.InputButton button)
        {
            PointerEventData eventData = new PointerEventData { button = button };
            // Unity gives mousePosition in screen pixels. Here it is the target's position summed
            // up through its parents, with no camera or layout in between.
            Input.mousePosition = target.transform.position;
            Engine.Send<IPointerEnterHandler>(target, handler => handler.OnPointerEnter(eventData));
            GameObject pressed = Engine.Send<IPointerDownHandler>(target, handler => handler.OnPointerDown(eventData)) ?? Engine.HandlerOf<IPointerClickHandler>(target);
            if (pressed != null)
            {
                Engine.Send<IPointerUpHandler>(pressed, handler => handler.OnPointerUp(eventData));
                if (ReferenceEquals(pressed, Engine.HandlerOf<IPointerClickHandler>(target)))
                {
                    Engine.Send<IPointerClickHandler>(pressed, handler => handler.OnPointerClick(eventData));
                }
            }
            Engine.Send<IPointerExitHandler>(target, handler => handler.OnPointerExit(eventData));
        }

        private static void Drag(GameObject from, GameObject to)
        {
            PointerEventData eventData = new PointerEventData { button = PointerEventData.InputButton.Left };
            Input.mousePosition = from.transform.position;
            // Unlike Unity's event system, no pointer down, pointer up or
            // initialize-potential-drag event reaches the objects, and OnDrag comes only once. As
            // in Unity, the drop is sent before the end of the drag.
            Engine.Send<IBeginDragHandler>(from, handler => handler.OnBeginDrag(eventData));
            Input.mousePosition = to.transform.position;
            Engine.Send<IDragHandler>(from, handler => handler.OnDrag(eventData));
            Engine.Send<IDropHandler>(to, handler => handler.OnDrop(eventData));
            Engine.Send<IEndDragHandler>(from, handler => handler.OnEndDrag(eventData));
        }

        private static void Print(GameObject gameObject, string parentPath, StringBuilder screen)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            string path = parentPath + NameOf(gameObject);
            StringBuilder shown = new StringBuilder();
            TextMeshProUGUI text = gameObject.GetComponent<TextMeshProUGUI>();
            if (text != null && !string.IsNullOrEmpty(text.text))
            {
                shown.Append(" \"" + text.text.Replace("\n", "\\n") + "\"");
            }
            TMP_Dropdown dropdown = gameObject.GetComponent<TMP_Dropdown>();
            if (dropdown != null)
            {
                shown.Append(" \"" + dropdown.value + "\"");
            }
            Image image = gameObject.GetComponent<Image>();
            if (image != null && image.sprite != null)
            {
                shown.Append(" [" + image.sprite.name + "]");
            }
            if (TakesClicks(gameObject))
            {
                shown.Append(" *");
            }
            if (shown.Length > 0)
            {
                screen.Append(path + ":" + shown + "\n");
            }
            foreach (Transform child in gameObject.transform)
            {
                Print(child.gameObject, path + "/", screen);
            }
        }

        private static bool TakesClicks(GameObject gameObject)
        {
            foreach (Component component in gameObject.components)
            {
                if (component is IEventSystemHandler && ((Behaviour)component).enabled && !(component is Button button && !button.interactable))
                {
                    return true;
                }
            }
            return false;
        }

        // An object's name on the screen: its index where a sibling shares its name.
        private static string NameOf(GameObject gameObject)
        {
            Transform parent = gameObject.transform.parent;
            if (parent is null)
            {
                return gameObject.name;
            }
            foreach (Transform sibling in parent)
            {
                if (!ReferenceEquals(sibling, gameObject.transform) && sibling.gameObject.name == gameObject.name)
                {
                    return parent.children.IndexOf(gameObject.transform).ToString();
                }
            }
            return gameObject.name;
        }

        private GameObject Find(GameObject parent, string[] path)
        {
            foreach (Transform child in parent.transform)
            {
                if (!child.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (EndsWith(child, path, path.Length - 1))
                {
                    return child.gameObject;
                }
                GameObject found = Find(child.gameObject, path);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private bool EndsWith(Transform transform, string[] path, int index)
        {
            if (index < 0)
            {
                return true;
            }
            if (transform == null || ReferenceEquals(transform, root.transform))
            {
                return false;
            }
            string name = path[index];
            bool matches = transform.gameObject.name == name || NameOf(transform.gameObject) == name
                || (int.TryParse(name, out int position) && transform.parent != null && transform.parent.children.IndexOf(transform) == position);
            return matches && EndsWith(transform.parent, path, index - 1);
        }
    }
}
