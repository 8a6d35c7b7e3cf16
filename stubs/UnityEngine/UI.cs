// Stand-in for Unity's UI and events (no renderer here): the fields the game's scripts set, and
// button events that call their listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        // Calls wired in the editor: a method by name on a script of the object or an ancestor.
        List<KeyValuePair<GameObject, string>> persistent = new List<KeyValuePair<GameObject, string>>();
        protected List<UnityAction> listeners = new List<UnityAction>();

        internal void AddPersistentCall(GameObject target, string method)
        {
            persistent.Add(new KeyValuePair<GameObject, string>(target, method));
        }

        // An instantiated copy keeps the editor's calls, pointed into the copy, but not those added at run time.
        internal UnityEventBase Clone(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.persistent = persistent.Select(p => new KeyValuePair<GameObject, string>(
                map.TryGetValue(p.Key, out var o) ? (GameObject)o : p.Key, p.Value)).ToList();
            copy.listeners = new List<UnityAction>();
            return copy;
        }

        protected void InvokePersistent()
        {
            foreach (var call in persistent)
                for (var t = call.Key.transform; t != null; t = t.parent)
                {
                    var c = t.gameObject.components.FirstOrDefault(x => x.GetType().GetMethod(call.Value, Type.EmptyTypes) != null);
                    if (c == null) continue;
                    try { c.GetType().GetMethod(call.Value, Type.EmptyTypes).Invoke(c, null); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    break;
                }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (var call in listeners.ToArray())
            {
                try { call(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : UIBehaviour
    {
        public string text;
        public int fontSize = 30;

        // Lines times the line height.
        public float preferredHeight
        {
            get { return string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length * fontSize; }
        }
    }

    public class Image : UIBehaviour
    {
        public Sprite sprite;
    }

    public class RawImage : UIBehaviour
    {
        public Texture texture;
    }

    public class Slider : UIBehaviour
    {
        public float value;
    }

    public class Button : UIBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
