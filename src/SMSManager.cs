using UnityEngine;

public class SMSManager : MonoBehaviour
{
    public static SMSManager Instance;

    public Sprite[] chatIcons;
    // One chat grid per Abonent, in the enum's order.
    public UIGrid[] chatGrids;
    public SMSItem[] smsItems;
    // A chat bubble: SMS with its UILabel and UI2DSprite.
    public GameObject smsPrefab;
    public UI2DSprite chatTitle;

    void Awake()
    {
        Instance = this;
    }

    // Counts each contact's timer down while Main allows SMS.
    void Update()
    {
        if (Main.Instance.canSMS)
        {
            foreach (var item in smsItems)
            {
                item.UpdateSMSDelayTimer();
            }
        }
    }

    public UIGrid GetGridByAbonent(Abonent abonent)
    {
        return chatGrids[(int)abonent];
    }

    // These messages come from the contact, so they get the AI bubble.
    public void InstantiateMessage(UIGrid grid, string message, Abonent abonent)
    {
        SMS sms = Instantiate(smsPrefab, grid.transform).GetComponent<SMS>();
        sms.SetMessage(message);
        sms.SetAIBubble();
    }

    public void SetChatTitleSprite(Sprite sprite)
    {
        chatTitle.sprite2D = sprite;
    }
}
