// Stand-in for the NGUI widget kit, which cannot run here: only the members that this
// project's code calls. The widgets hold what they would show.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text;
    public NGUIText.Alignment alignment;
}

public class UI2DSprite : MonoBehaviour
{
    public Sprite sprite2D;
}

public class UIButton : MonoBehaviour
{
    public string normalSprite;
}

/// <summary>Its transform's children are its rows.</summary>
public class UIGrid : MonoBehaviour { }

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Right }
}
