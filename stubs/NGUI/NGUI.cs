// Stand-in for the NGUI widget library: labels, sprites, textures, panels, grids, draggable
// panels, image buttons and the position tween. Called members only; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    public void MakePixelPerfect() { }
}

public class UITexture : UIWidget
{
    public Material material;
}

public class UIPanel : MonoBehaviour
{
    public Vector4 clipRange;
}

public class UIGrid : MonoBehaviour
{
    public bool repositionNow;
}

public class UIDraggablePanel : MonoBehaviour
{
    public Vector3 startPosition;
    /// <summary>Scrolls the panel back to where it started.</summary>
    public void ResetPosition() => transform.localPosition = startPosition;
}

public class UIImageButton : MonoBehaviour
{
    public string normalSprite, hoverSprite, pressedSprite;
}

public class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public Method method;
    public float duration = 1f;
    protected float factor;
}

/// <summary>Moves its object to a local position over the duration, in real time as NGUI's tweens do.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from, to;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.duration = duration;
        tween.factor = 0f;
        tween.enabled = true;
        if (duration <= 0f) tween.Apply(1f);
        return tween;
    }

    void Apply(float f)
    {
        factor = f;
        transform.localPosition = from + (to - from) * f;
        if (f >= 1f) enabled = false;
    }

    public virtual void Update() => Apply(Mathf.Clamp01(factor + Engine.FrameStep / duration));
}
