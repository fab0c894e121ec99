/*
 * Drives the phone's main screen: every frame it writes the local time to the clock label, and its
 * toggle methods swap which view containers are shown. Awake publishes the static Instance before
 * Start reads the call and SMS manager instances.
 */
using System;
using UnityEngine;

public class Main : MonoBehaviour
{
    public static Main Instance;

    public bool canCall;
    public bool canSMS;
    public GameObject homeScreenContainer;
    public GameObject contactsContainer;
    public GameObject smsContainer;
    public GameObject chatContainer;

    public UILabel clockLabel;

    private CallManager cm;
    private SMSManager sm;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        cm = CallManager.Instance;
        sm = SMSManager.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateClock();
    }

    private void UpdateClock()
    {
        // HH gives 24-hour time, so 2:05 PM shows as 14:05.
        clockLabel.text = DateTime.Now.ToString("HH:mm");
    }

    public void ToggleContacts()
    {
        // Both objects are inverted, so this swaps views only when exactly one of the pair starts
        // active; a second call restores the first layout.
        this.contactsContainer.SetActive(!this.contactsContainer.activeSelf);
        this.homeScreenContainer.SetActive(!this.homeScreenContainer.activeSelf);
    }

    public void ToggleSMS()
    {
        this.smsContainer.SetActive(!this.smsContainer.activeSelf);
        this.homeScreenContainer.SetActive(!this.homeScreenContainer.activeSelf);
    }

    public void ToggleSMSChat()
    {
        this.smsContainer.SetActive(!this.smsContainer.activeSelf);
        this.chatContainer.SetActive(!this.chatContainer.activeSelf);
    }

    public void ShowBanner()
    {
        if (AdMob.Instance)
        {
            AdMob.Instance.ShowInterstitialBanner();
        }
    }
}
