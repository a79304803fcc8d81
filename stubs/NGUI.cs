// Stand-in for NGUI, the Unity interface package: a small working replacement with the members
// the game's scripts call. UICamera also holds the host's way to press, drag and release a touch
// on an object, which sends it OnPress(bool) and OnDrag(Vector2 delta) as NGUI does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour {
    public int minimumHeight;
}

public class UITexture : MonoBehaviour {
    public int width, height;
    public void SetDimensions(int w, int h) { width = w; height = h; }
}

public class UILabel : MonoBehaviour {
    public string text;
}

public class UIProgressBar : MonoBehaviour {
    float current = 1;
    public float value { get => current; set => current = Math.Clamp(value, 0f, 1f); }
}

public class TweenTransform : MonoBehaviour { }

public class TweenPosition : MonoBehaviour { }

public class UICamera : MonoBehaviour {
    public class MouseOrTouch {
        public Vector2 pos;
    }

    public static int currentTouchID = -1;
    public static MouseOrTouch currentTouch;
    static readonly Dictionary<int, MouseOrTouch> touches = new Dictionary<int, MouseOrTouch>();

    static void Touch(int id, Vector2 pos) {
        currentTouchID = id;
        currentTouch = touches[id] = touches.GetValueOrDefault(id) ?? new MouseOrTouch();
        currentTouch.pos = pos;
    }

    public static void Press(GameObject target, int id, Vector2 pos) {
        Touch(id, pos);
        Engine.Send(target, "OnPress", true);
    }

    public static void Drag(GameObject target, int id, Vector2 pos) {
        Vector2 delta = pos - (touches.GetValueOrDefault(id)?.pos ?? pos);
        Touch(id, pos);
        Engine.Send(target, "OnDrag", delta);
    }

    public static void Release(GameObject target, int id) {
        Touch(id, touches.GetValueOrDefault(id)?.pos ?? Vector2.zero);
        Engine.Send(target, "OnPress", false);
        touches.Remove(id);
    }
}
