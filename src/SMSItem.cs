/*
 * One chat contact that posts random gibberish messages on a timer. Start takes the SMS manager
 * instance, its chat icons and this contact's grid. UpdateSMSDelayTimer must be called each frame
 * from outside, since Update here is empty. When the timer runs out it asks the manager to add a
 * generated word to the grid, and it counts unread messages while the chat is closed, until
 * OpenChat clears the count.
 */
using UnityEngine;

public class SMSItem : MonoBehaviour
{
    public Abonent itemName;
    public Sprite chatTitleSprite;

    public int smsDelay = 30;

    public bool isChatActive = false;
    public int bgSMS = 0;

    private Sprite[] chatIcons;
    public float currentSMSTimer;

    private SMSManager sm;
    private UIGrid grid;

    private string[] symbols = new string[] { " ", "!", "@", "#", "%", "^", "&", "*", "(", ")", "?", ";", ".", ",", "$", "[", "]", "'", "-", "+", "=", "|" };
    private string[] consonants = new string[] { "b", "c", "d", "f", "g", "h", "j", "k", "l", "m", "n", "p", "q", "r", "s", "t", "v", "w", "x", "y", "z" };
    private string[] vowels = new string[] { "a", "e", "i", "o", "u" };

    private string word = string.Empty;

    // Use this for initialization
    void Start ()
    {
        StartInit();
	}

    // Update is called once per frame
    void Update ()
    {
	
	}

    private void StartInit()
    {
        sm = SMSManager.Instance;
        chatIcons = sm.chatIcons;
        // Integer Random.Range excludes the upper bound, so with smsDelay 30 the next message
        // comes after 0 to 29 seconds, which staggers contacts.
        currentSMSTimer = Random.Range(0, smsDelay);
        grid = sm.GetGridByAbonent(itemName);
    }

    public void UpdateSMSDelayTimer()
    {
        currentSMSTimer -= Time.deltaTime;

        if (currentSMSTimer <= 0)
        {
            currentSMSTimer = Random.Range(0, smsDelay);
            MakeMessage();
        }
    }

    public void MakeMessage()
    {
        if (!isChatActive)
        {
            bgSMS++;
        }
        sm.InstantiateMessage(sm.GetGridByAbonent(itemName), GenerateWord(Random.Range(1, 20)), this.itemName);
    }

    // When click on item from SMSContainer
    public void OpenChat()
    {
        this.isChatActive = true;
        this.bgSMS = 0;
        sm.SetChatTitleSprite(this.chatTitleSprite);
    }

    public void CloseChat()
    {
        this.isChatActive = false;
    }

    private string GenerateWord(int requestedLength)
    {
        word = string.Empty;

        if (requestedLength == 1)
        {
            word = "?";
        }
        else if (requestedLength == 2)
        {
            word = "!?";
        }
        else
        {
            // Each step adds two characters, so odd lengths overshoot by one: a request of 5 runs
            // i = 0, 2, 4 and yields 6 characters.
            for (int i = 0; i < requestedLength; i+=2)
            {
                word = word + GetRandomLetter(consonants, Random.Range(0, 3)) + GetRandomLetter(vowels, Random.Range(0, 3));
            }
        }

        return word;
    }

    /// <summary>
    /// Mode 0 keeps the lowercase letter, 1 uppercases it, and 2 replaces it with a random symbol;
    /// callers pass 0 to 2, so about a third of characters become symbols.
    /// </summary>
    private string GetRandomLetter(string[] letters, int mode)
    {
        string letter = letters[Random.Range(0, letters.Length)];
        if (mode == 1)
        {
            letter = letter.ToUpper();
        }
        else if(mode == 2)
        {
            letter = symbols[Random.Range(0, symbols.Length)];
        }
        return letter;
    }
}
