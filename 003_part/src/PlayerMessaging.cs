/*
 * Drives the game's message popup, coin store screen and continue panel, each slid in and out with
 * iTween on unscaled time. Static entry points reach the active component through Instance and
 * store a caller object plus message names in shared fields. The close handlers later send those
 * names by SendMessage and clear them. Each slide-out ends by calling Disable or DisableContinue
 * by name on this object. Coin purchases go through Google in-app billing: AddCoins starts one,
 * and a billing event credits coins through ServiceManager, refreshes the counters, reports the
 * buy-in to analytics and detaches the handlers.
 */
using UnityEngine;

public class PlayerMessaging : MonoBehaviour {

    /// <summary>
    /// Set by Start and OnEnable. Static methods other than BringMessage use it without a check, so
    /// they throw NullReferenceException until one of those has run.
    /// </summary>
    public static PlayerMessaging Instance;
    public UIPanelManager PanelMgr;
    public GameObject PopUp;
    public GameObject CoinScreen;
    public GameObject CoinBtns;
    /// <summary>
    /// Store buttons are reset to half scale each time BringInCoins opens the screen.
    /// </summary>
    public GameObject[] CoinBtnsRef;
    /// <summary>
    /// Status line on the coin screen. It is emptied when the screen opens or a purchase starts,
    /// then set to a success or failure sentence.
    /// </summary>
    public SpriteText CoinPurchaseTxt;
    public GameObject Continue;
    public SpriteText CoinTxt;
    public SpriteText HeaderTxt;
    public SpriteText BodyTxt;
    public GameObject Icon;
    public GameObject GoButton;
    /// <summary>
    /// Receiver of callback messages, shared by the popup and the coin screen, so opening one can
    /// overwrite the target stored by the other.
    /// </summary>
    GameObject CallbackObject;
    string CallbackFunction;
	/// <summary>
	/// Message sent on close. It is null until a caller supplies one and is reset to empty after it
	/// is sent.
	/// </summary>
	string OnCloseCallbackFunction;
	/// <summary>
	/// When true, closing the popup sends CallbackFunction exactly as the go path does. Every
	/// BringMessage call sets it, and BringMessageWithClose clears it.
	/// </summary>
	bool CloseCallbackShared;
    /// <summary>
    /// Guards AddCoins against a second purchase while one is in flight. PurchaseFlagOff,
    /// onDisableStoreKit or a billing failure clears it.
    /// </summary>
    bool _purchasingCoin = false;

    public GameObject PowerDialog;
    public GameObject[] PowerUpIcons;
    /// <summary>
    /// Extra coin counters that OnUpdateCoinsSuccess refreshes along with CoinTxt.
    /// </summary>
    public SpriteText[] TxtCoins;

	void Start() {
        Instance = this;
	}
	
	void OnEnable () {
        Instance = this;
	}

    void PowerUpCloseCallback()
    {
        // iTween calls Disable by name on this object once the screen reaches local y 25, so
        // renaming Disable breaks the close.
        iTween.MoveTo(CoinScreen, iTween.Hash("delay", 0.0f, "y", 25.0f, "time", 0.8f, "islocal", true, "ignoretimescale", true,
                                                     "oncompletetarget", this.gameObject, "oncomplete", "Disable"));
    }

    public static void PurchasePowerUp() {
        // If the panel is already shown, returning here keeps a second call from restarting the
        // slide-in.
        if (Instance.Continue.gameObject.activeSelf == true)
            return;

        Instance.Continue.SetActive(true);
        // Stopping running tweens first cancels a pending slide-out whose completion would disable
        // the panel again.
        iTween.Stop(Instance.Continue);

        iTween.MoveTo(Instance.Continue, iTween.Hash("y", 0.0f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true)); 
    }

    void Callback()
    {
        if (CallbackObject != null)
        {
			// DontRequireReceiver makes a method missing on the target silent instead of an error.
			CallbackObject.SendMessage(CallbackFunction, SendMessageOptions.DontRequireReceiver);
			// Clearing both fields makes the callback one-shot, so later closes only slide the
			// popup out.
			CallbackFunction = string.Empty;
			CallbackObject = null;
        }

        iTween.MoveTo(PopUp, iTween.Hash("delay", 0.0f, "y", 25.0f, "time", 0.8f, "islocal", true, "ignoretimescale", true,
                                                     "oncompletetarget", this.gameObject, "oncomplete", "Disable"));
    }

	void OnCloseCallback()
	{
		if (CallbackObject != null)
		{
			CallbackObject.SendMessage(OnCloseCallbackFunction, SendMessageOptions.DontRequireReceiver);
			OnCloseCallbackFunction = string.Empty;
			CallbackObject = null;
		}
		
		iTween.MoveTo(PopUp, iTween.Hash("delay", 0.0f, "y", 25.0f, "time", 0.8f, "islocal", true, "ignoretimescale", true,
		                                 "oncompletetarget", this.gameObject, "oncomplete", "Disable"));
	}
	
    void CloseCallback()
    {
		// Checks run in order. Shared mode sends the go callback; otherwise a close message other
		// than string.Empty is sent; otherwise the popup only slides out. A null
		// OnCloseCallbackFunction is not equal to string.Empty, so it takes the second branch.
		if (CloseCallbackShared) {
			Callback();
		}
		else if (Instance.OnCloseCallbackFunction != string.Empty) {
            OnCloseCallback();
        }
        else iTween.MoveTo(PopUp, iTween.Hash("delay", 0.0f, "y", 25.0f, "time", 0.8f, "islocal", true, "ignoretimescale", true,
                                                     "oncompletetarget", this.gameObject, "oncomplete", "Disable"));
    }

    void Disable() {
        // Both screens are deactivated whichever one finished sliding, so closing one also hides
        // the other.
        Instance.PopUp.SetActive(false);
        Instance.CoinScreen.SetActive(false);
    }

    void DisableContinue()
    {
        if (Instance.Continue != null)
        {
            Instance.Continue.SetActive(false);
        }
    }

	public static void BringInCoins(GameObject cbObject = null, string cbFunction = "", string onCloseCallBack = "")
	{
        Instance.CoinScreen.SetActive(true);
        // Shows the raw ServiceManager count; OnUpdateCoinsSuccess later writes the capped form.
        Instance.CoinTxt.Text = ServiceManager.GetCoins().ToString();
        Instance.CoinPurchaseTxt.Text = string.Empty;
        Instance.CoinBtns.SetActive(true);

        for (int i = 0; i < Instance.CoinBtnsRef.Length; i++)
            Instance.CoinBtnsRef[i].transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

        // With no cbObject, the previous callback target and names stay in place.
        if (cbObject != null)
        {
            Instance.CallbackObject = cbObject;
            Instance.CallbackFunction = cbFunction;
            Instance.OnCloseCallbackFunction = onCloseCallBack;
        }

        // Slides to local y 0 with an overshooting easeOutBack and ignores Time.timeScale, so it
        // still animates while the game is paused.
        iTween.MoveTo(Instance.CoinScreen, iTween.Hash("y", 0.0f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true)); 
    }
	
	void OnCoinCloseCallback()
	{
		if (CallbackObject != null)
		{
			CallbackObject.SendMessage(OnCloseCallbackFunction, SendMessageOptions.DontRequireReceiver);
			OnCloseCallbackFunction = string.Empty;
			CallbackObject = null;
		}
		
		// Slides further than the popup close, to local y 40, before Disable runs.
		iTween.MoveTo(CoinScreen, iTween.Hash("delay", 0.0f, "y", 40.0f, "time", 0.8f, "islocal", true, "ignoretimescale", true,
		                                 "oncompletetarget", this.gameObject, "oncomplete", "Disable"));
	}

    public static void BringInContinue()
    {
        if (Instance.Continue.gameObject.activeSelf == true)
            return;

        Instance.Continue.SetActive(true);
        iTween.Stop(Instance.Continue);

        iTween.MoveTo(Instance.Continue, iTween.Hash("y", 0.0f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true));

    }

    public static void OnContinueClose()
    {
        // Cancelling the slide-in first lets the slide-out start from wherever the panel stopped.
        iTween.Stop(Instance.Continue);

        // DisableContinue is looked up on this component's object, not on Continue.
        iTween.MoveTo(Instance.Continue, iTween.Hash("delay", 0.0f, "y", 25.0f, "time", 0.8f, "islocal", true, "ignoretimescale", true,
                                                     "oncompletetarget", Instance.gameObject, "oncomplete", "DisableContinue"));
    }
	
	public static void BringMessageWithClose(string title, string body, string tag = "", GameObject cbObject = null, string cbFunction = "", string onCloseCallBack = "") {
		
		// This variant never uses shared close mode, so the close button can send its own
		// onCloseCallBack message.
		Instance.CloseCallbackShared = false;
		// A non-empty tag makes the message show only once: the first call stores the tag in
		// PlayerPrefs, and later calls with that tag do nothing.
		if (tag == string.Empty || !PlayerPrefs.HasKey(tag)) {
        	Instance.HeaderTxt.Text = title;
        	Instance.BodyTxt.Text = body;

            if (cbObject != null)
	        {
	            Instance.CallbackObject = cbObject;
	            Instance.CallbackFunction = cbFunction;
	            Instance.OnCloseCallbackFunction = onCloseCallBack;
	        }
	        else Instance.CallbackObject = null;

			if (tag != string.Empty)
            	PlayerPrefs.SetInt(tag, 1);

			Instance.PopUp.SetActive(true);
	
	        iTween.Stop(Instance.PopUp);
	        iTween.MoveTo(Instance.PopUp, iTween.Hash("y", 0.0f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true)); 
		}
    }
    public static void BringMessage(string title, string body, string tag = "", GameObject cbObject = null, string cbFunction = "", bool closeCallback = false)
    {
        // Unlike the other static entry points, this one does nothing before Instance is set.
        if (Instance == null)
            return;

        Debug.Log("BringMessage:" + title + " " + body);
        Instance.CloseCallbackShared = closeCallback;
        // The go button is turned on before the tag check, so it changes even when a tagged
        // message is suppressed.
        if (Instance.GoButton != null)
        {
            Instance.GoButton.SetActive(true);
        }
        if (tag == string.Empty || !PlayerPrefs.HasKey(tag)) {
        	Instance.HeaderTxt.Text = title;
        	Instance.BodyTxt.Text = body;

            if (cbObject != null)
	        {
	            Instance.CallbackObject = cbObject;
	            Instance.CallbackFunction = cbFunction;
				// Any close message left by BringInCoins or BringMessageWithClose is dropped.
				// Closing therefore sends nothing unless closeCallback is true.
				Instance.OnCloseCallbackFunction = string.Empty;

				// The literal cbFunction "NONE" hides the go button but still keeps cbObject as
				// the target.
				if (cbFunction == "NONE" && Instance.GoButton != null)
				{
					Instance.GoButton.SetActive(false);
				}
	        }
	        else Instance.CallbackObject = null;
	        if (tag != string.Empty)
            	PlayerPrefs.SetInt(tag, 1);

			Instance.PopUp.SetActive(true);
	
	        iTween.Stop(Instance.PopUp);
	        iTween.MoveTo(Instance.PopUp, iTween.Hash("y", 0.0f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true)); 
		}
    }

    void OnUpdateCoinsSuccess(int val)
    {
        string txt = string.Empty;
        // Caps the display text. For example, 12000 shows "9999+", both -5 and 0 show "0", and 250
        // shows "250".
        if (val > 9999)
            txt = "9999+";
        else
        {
            if (val <= 0)
                txt = "0";
            else txt = val.ToString();
        }

        for (int i = 0; i < TxtCoins.Length; i++)
            TxtCoins[i].Text = txt;

        Instance.CoinTxt.Text = txt;
    }

    void UpdateCoins(int amount)
    {
        // The new balance is read back from ServiceManager after the update, not computed here.
        ServiceManager.UpdateCoins(amount);
        OnUpdateCoinsSuccess(ServiceManager.GetCoins());

        string currencyName = "zoin";
        int currencyAmount = amount;
        double realMoneyCost = 9.99;
        string realMoneyCurrencyType = "USD";
        string rewardType = "google";
        // The price reported to analytics depends on the coin amount: 5000 gives 19.99, 1000 gives
        // 4.99, 250 gives 1.99, and any other amount, such as 150 or 50, gives 0.99, all in USD.
        if (amount == 5000)
            realMoneyCost = 19.99;
        else if (amount == 1000)
            realMoneyCost = 4.99;
        else if (amount == 250)
            realMoneyCost = 1.99;
        else realMoneyCost = 0.99;

        // Reports the buy-in to the analytics component, then a named purchase event carrying the
        // current game mode and the amount.
        SwrveComponent.Instance.BuyIn(currencyName, currencyAmount, realMoneyCost, realMoneyCurrencyType, rewardType);
        System.Collections.Generic.Dictionary<string, string> gameSwrveDict = new System.Collections.Generic.Dictionary<string, string>();
        gameSwrveDict.Add("gamemode", SSGameLauncher.GameMode);
        gameSwrveDict.Add("amount", currencyAmount.ToString());
        SwrveComponent.Instance.NamedEvent("Core.Purchase", gameSwrveDict);
    }

    void PurchaseFlagOff()
    {
        _purchasingCoin = false;
    }

    void AddCoins(int amount)
    {
        Debug.Log("AddCoins: " + _purchasingCoin + " " + amount);

        // If a purchase is already in flight, the call returns without touching the store.
        if (_purchasingCoin == true)
            return;

        _purchasingCoin = true;

        CoinPurchaseTxt.Text = string.Empty;
        
        // Handlers are attached for each purchase and detached in onDisableStoreKit once a success
        // or failure arrives.
        onEnableStoreKit();

        // Only amounts 3 to 6 start a purchase, each mapped to a product id. The billing success
        // handler then decides how many coins are credited.
        switch (amount)
        {
            case 3:
                GoogleIAB.purchaseProduct("com.spacesports.core.zoins_1");
                break;

            case 4:
                GoogleIAB.purchaseProduct("com.spacesports.core.zoins_2");
                break;

            case 5:
                GoogleIAB.purchaseProduct("com.spacesports.core.zoins_3");
                break;

            case 6:
                GoogleIAB.purchaseProduct("com.spacesports.core.zoins_4");
                break;
        }
    }

    void onEnableStoreKit()
    {
        // Each += adds another subscription, so every call needs a matching onDisableStoreKit or
        // the handlers run more than once.
        GoogleIABManager.consumePurchaseSucceededEvent += consumeSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFail;
        // A failed purchase and a failed consume share one handler.
        GoogleIABManager.purchaseFailedEvent += consumePurchaseFail;
    }

    void onDisableStoreKit()
    {
        _purchasingCoin = false;

        GoogleIABManager.consumePurchaseSucceededEvent -= consumeSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFail;
        GoogleIABManager.purchaseFailedEvent -= consumePurchaseFail;
    }

    void purchaseAmazonSucceededEvent(AmazonReceipt purchase)
    {
        Debug.Log("purchaseSucceededEvent: " + purchase.sku);

        int amount = 0;

        // Maps the receipt sku to a coin count. An sku not listed leaves amount at 0, which is
        // still passed to UpdateCoins.
        switch (purchase.sku)
        {
            case "com.spacesports.core.coins_1":
                amount = 5000;
                break;
            case "com.spacesports.core.coins_2":
                amount = 1000;
                break;
            case "com.spacesports.core.coins_3":
                amount = 250;
                break;

            case "com.spacesports.core.coins_4":
                amount = 50;
                break;

            case "com.spacesports.core.coins_5":
                amount = 150;
                break;

            case "com.spacesports.core.coins_6":
                amount = 50;
                break;
        }
        UpdateCoins(amount);

        // Hides the store buttons so only the result text remains.
        CoinBtns.SetActive(false);
        CoinPurchaseTxt.Text = "Your purchase is complete. You are ready to buy cool new gear and boost to Be The Champ!";
        // Detaching here also clears _purchasingCoin, which allows the next purchase.
        onDisableStoreKit();
    }

    void consumeSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("purchaseSucceededEvent: " + purchase.productId);

        int amount = 0;

        // Uses the same mapping as the receipt handler, keyed by productId. For example, zoins_2
        // credits 1000 coins and is reported at 4.99.
        switch (purchase.productId)
        {
            case "com.spacesports.core.zoins_1":
                amount = 5000;
                break;
            case "com.spacesports.core.zoins_2":
                amount = 1000;
                break;
            case "com.spacesports.core.zoins_3":
                amount = 250;
                break;

            case "com.spacesports.core.zoins_4":
                amount = 50;
                break;

            case "com.spacesports.core.zoins_5":
                amount = 150;
                break;

            case "com.spacesports.core.zoins_6":
                amount = 50;
                break;
        }
        UpdateCoins(amount);

        CoinBtns.SetActive(false);
        CoinPurchaseTxt.Text = "Your purchase is complete. You are ready to buy cool new gear and boost to Be The Champ!";
        onDisableStoreKit();
    }

    void consumePurchaseFail(string error)
    {
        // Clears the flag, hides the buttons, shows the failure text and detaches the billing
        // handlers.
        _purchasingCoin = false;
        CoinBtns.SetActive(false);
        CoinPurchaseTxt.Text = "Unable to purchase zoins. Please check your account or connection.";
        onDisableStoreKit();
    }

    /// <summary>
    /// The buttons pass 1 to 6 to AddCoins, which starts a store purchase only for 3 to 6.
    /// </summary>
    public void BuyCoins_1()
    {
        AddCoins(1);
    }

    public void BuyCoins_2()
    {
        AddCoins(2);
    }

    public void BuyCoins_3()
    {
        AddCoins(3);
   }

    public void BuyCoins_4()
    {
        AddCoins(4);
    }

    public void BuyCoins_5()
    {
        AddCoins(5);
    }

    public void BuyCoins_6()
    {
        AddCoins(6);
    }
}
