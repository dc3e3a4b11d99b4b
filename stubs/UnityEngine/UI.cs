// Stand-in for the engine's UI scripts, not Unity: see UnityEngine.cs.
using System;

namespace UnityEngine.UI;

public class Text : MonoBehaviour
{
    public string text;
}

public class Image : MonoBehaviour
{
    public Sprite sprite;
}

public class Button : MonoBehaviour
{
    public readonly ButtonClickedEvent onClick = new();

    public class ButtonClickedEvent
    {
        event Action calls;

        public void AddListener(Action call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }
}
