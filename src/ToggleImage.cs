/*
 * Flips a button between two sprite names on each click and keeps the current choice in State.
 */
using UnityEngine;

public class ToggleImage : MonoBehaviour
{
    public bool State { get; private set; }

    public string trueSpriteName;
    public string falseSpriteName;
    public UIButton button;
    public bool startingState = true;

    void Start()
    {
        State = startingState;
        // A fully muted AudioListener forces the false sprite at start, whatever startingState
        // says.
        if (AudioListener.volume == 0)
        {
            State = false;
        }
        if (State)
        {
            button.normalSprite = trueSpriteName;
        }
        else
        {
            button.normalSprite = falseSpriteName;
        }
    }

    public void OnClick()
    {
        State = !State;
        if (State)
        {
            button.normalSprite = trueSpriteName;
        }
        else
        {
            button.normalSprite = falseSpriteName;
        }
    }
}
