// Stand-in-only driver (no Unity counterpart): plays the person at the screen for the player program and the tests.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityStandIn
{
    public static class Person
    {
        // A tap on go as the event system delivers it on a touch screen: enter, down, up, click, exit, each to the
        // nearest object (go or an ancestor) with an enabled handler. True if any handler acted (a Selectable that
        // is not interactable does not count).
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            Vector3 p = go.transform.position;
            var data = new PointerEventData(null) { position = new Vector2(p.x, p.y) };
            bool handled = false;
            foreach (IPointerEnterHandler h in Handlers<IPointerEnterHandler>(go))
            {
                h.OnPointerEnter(data);
            }
            foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(go))
            {
                h.OnPointerDown(data);
                handled = true;
            }
            foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(go))
            {
                h.OnPointerUp(data);
                handled = true;
            }
            foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(go))
            {
                Selectable s = h as Selectable;
                handled |= s == null || (s.IsActive() && s.IsInteractable());
                try
                {
                    h.OnPointerClick(data);
                }
                catch (System.Exception e)
                {
                    // As Unity's event system does: the handler's exception is logged, the app goes on.
                    Debug.LogException(e);
                }
            }
            foreach (IPointerExitHandler h in Handlers<IPointerExitHandler>(go))
            {
                h.OnPointerExit(data);
            }
            return handled;
        }

        // A swipe on go ending dy units up (down if negative): the end of the drag goes to the nearest object (go or an
        // ancestor) with a drag handler. True if one took it.
        public static bool Drag(GameObject go, float dy)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            var data = new PointerEventData(null) { delta = new Vector2(0, dy) };
            List<IEndDragHandler> handlers = Handlers<IEndDragHandler>(go);
            handlers.ForEach(h => h.OnEndDrag(data));
            return handlers.Count > 0;
        }

        // Types text into the InputField on go (onValueChanged if it changed), then ends the edit (onEndEdit).
        public static bool Type(GameObject go, string text)
        {
            InputField field = go != null ? go.GetComponent<InputField>() : null;
            if (field == null || !field.IsActive() || !field.IsInteractable())
            {
                return false;
            }
            field.text = text;
            field.onEndEdit.Invoke(field.text);
            return true;
        }

        // One line per active object under root, depth-first, indented by depth: name, "text", marks.
        public static IEnumerable<string> Describe(GameObject root)
        {
            var lines = new List<string>();
            if (root != null && root.activeInHierarchy)
            {
                Describe(root.transform, 0, lines);
            }
            return lines;
        }

        private static void Describe(Transform t, int depth, List<string> lines)
        {
            var line = new System.Text.StringBuilder(new string(' ', depth * 2)).Append(t.name);
            Text text = t.GetComponent<Text>();
            InputField input = t.GetComponent<InputField>();
            if (text != null && text.enabled)
            {
                line.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
            }
            if (input != null && input.enabled)
            {
                line.Append(" \"").Append(input.text.Replace("\n", "\\n")).Append("\" [Input]");
            }
            AudioSource audio = t.GetComponent<AudioSource>();
            if (audio != null && audio.isPlaying)
            {
                line.Append(audio.mute ? " [Playing muted]" : " [Playing]");
            }
            foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(t.gameObject, false))
            {
                if (h is Button button)
                {
                    line.Append(button.IsInteractable() ? " [Button]" : " [Button disabled]");
                }
                else if (h is Toggle toggle)
                {
                    line.Append(toggle.isOn ? " [Toggle on]" : " [Toggle off]");
                }
                else if (h is Dropdown dropdown)
                {
                    line.Append(" [Dropdown ").Append(dropdown.value).Append(']');
                }
                else
                {
                    line.Append(" [Click]");
                }
            }
            lines.Add(line.ToString());
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    Describe(child, depth + 1, lines);
                }
            }
        }

        // The enabled components implementing T on the nearest of go and its ancestors that has any (only go itself if !upward).
        private static List<T> Handlers<T>(GameObject go, bool upward = true) where T : class
        {
            var found = new List<T>();
            for (Transform t = go.transform; t != null && found.Count == 0; t = upward ? t.parent : null)
            {
                foreach (Component c in t.GetComponents<Component>())
                {
                    Behaviour b = c as Behaviour;
                    if (c is T h && (b == null || b.enabled))
                    {
                        found.Add(h);
                    }
                }
            }
            return found;
        }
    }
}
