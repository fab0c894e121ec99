/*
 * One chat message row: it sets the label text and switches the bubble sprite and text alignment,
 * right for the user side and left for the AI side.
 */
using UnityEngine;

public class SMS : MonoBehaviour
{
    public UILabel messageLabel;
    public UI2DSprite bgSprite;
    public Sprite userBubble;
    public Sprite aiBubble;

    void Start()
    {
	
	}

    void Update()
    {
	
	}

    // Set message
    public void SetMessage(string message)
    {
        messageLabel.text = message;
    }

    // Set bubble & text alignment sprite
    public void SetUserBubble()
    {
        bgSprite.sprite2D = userBubble;
        messageLabel.alignment = NGUIText.Alignment.Right;
    }

    // Set bubble & text alignment sprite
    public void SetAIBubble()
    {
        bgSprite.sprite2D = aiBubble;
        messageLabel.alignment = NGUIText.Alignment.Left;
    }
}
