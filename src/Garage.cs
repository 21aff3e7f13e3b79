/*
 * Keeps the car catalog, tracks which car is owned and selected, and handles buying cars with
 * coins or through in-app purchase. Ownership comes from the store for in-app cars and from Data
 * for coin cars. Selection is wrapped into range, applied to the player's sprite and saved to
 * Data. An in-app purchase stores the car index in a field, then completes through the
 * billing-connect and purchase-finished callbacks, which unsubscribe themselves.
 */
using System;
using UnityEngine;

public class Garage : MonoBehaviour
{
    [Serializable]
    public class PlayerCar
    {
        public int Price;
        public bool IsInApp;

        public string InAppId;
        public bool IsBought;
        public string SpriteName = "car_player_1";
    }

    public PlayerCar[] PlayerCars;
    public int SelectedCar { get; private set; }

    private tk2dSprite _playerSprite;
    private GameManager _gameManager;
    public event System.Action PlayerCarChanged = () => { };
    public event System.Action CarBought = () => { };
    private int BuyCarInAppIndex;

	private AudioManager _audioManager;

    private void Awake()
    {
        _playerSprite = GameObject.FindObjectOfType<Player>().GetComponent<tk2dSprite>();
        _gameManager = GameObject.FindObjectOfType<GameManager>();
		_audioManager = GameObject.FindObjectOfType<AudioManager>();
    }

    private void Start()
    {
        UpdateCarStates();
        SelectCar(_gameManager.Data.SelectedCar);
    }

    public void UpdateCarStates()
    {
        for (var i = 0; i < PlayerCars.Length; i++)
        {
            if (PlayerCars[i].IsInApp)
            {
				PlayerCars[i].IsBought = UM_InAppPurchaseManager.instance.IsProductPurchased(PlayerCars[i].InAppId);
            }
            else
            {
                PlayerCars[i].IsBought = _gameManager.Data.IsCarBought(i);
                if(!PlayerCars[i].IsBought && PlayerCars[i].Price == 0)
                {
                    // A free coin car not yet recorded is bought at no cost, which saves it as
                    // owned and raises CarBought with the buy sound.
                    BuyCar(i);
                }
            }
        }
    }

    public void SelectCar(int index)
    {
        if (index == SelectedCar)
        {
            return;
        }

        // Ownership is not checked here; the index is wrapped, shown on the player sprite, saved
        // and announced.
        SelectedCar = GetIndex(index);
        _playerSprite.SetSprite(PlayerCars[SelectedCar].SpriteName);
        _gameManager.Data.SelectedCar = SelectedCar;
        PlayerCarChanged();
    }

    public bool CanBuy(int index)
    {
        // For example, 300 coins buy a 300-coin car; equality is enough.
        return _gameManager.Data.TotalCoins >= PlayerCars[index].Price;
    }

    public void BuyCar(int index)
    {
        if (PlayerCars[index].IsInApp)
        {
            return;
        }
        if (!CanBuy(index))
        {
            return;
        }

        // Coins are spent through the Data property, which saves the new total immediately.
        _gameManager.Data.TotalCoins -= PlayerCars[index].Price;
        PlayerCars[index].IsBought = true;
        _gameManager.Data.SetCarBought(index, true);
        AnalyticsManager.TrackCarBuying(PlayerCars[index].SpriteName);
		_audioManager.PlayBuySound();
        CarBought();
    }

    public void BuyCarInApp(int index)
    {
        // The button is tracked before the in-app check, so indices for coin cars are still
        // reported.
        AnalyticsManager.TrackButton("BuyCar" + PlayerCars[index].InAppId);
        if (!PlayerCars[index].IsInApp)
        {
          return;
        }
        // Kept in a field because the purchase completes later in callbacks that receive no car
        // index.
        BuyCarInAppIndex = index;

		// Both handlers are removed when the flow ends, so each purchase subscribes again.
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnect;
		UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += BuyCarInAppFinished;

        if (!UM_InAppPurchaseManager.instance.IsPurchasingAvailable)
        {
			// Connects billing first; the purchase starts once it is connected.
			UM_InAppPurchaseManager.instance.Init();
        }
        else
        {
			UM_InAppPurchaseManager.instance.Purchase(PlayerCars[index].InAppId);
        }
    }

	private void OnBillingConnect(UM_BillingConnectionResult result)
	{
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnect;
        // A failed connection also drops the purchase handler, since no purchase flow will follow.
        if (!result.isSuccess)
        {
            UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= BuyCarInAppFinished;
            MNP.HidePreloader();
        }
        else
        {
            UM_InAppPurchaseManager.instance.Purchase(PlayerCars[BuyCarInAppIndex].InAppId);
        }
	}

	void BuyCarInAppFinished(UM_PurchaseResult result)
    {
		// Both handlers are removed here as well, which covers the path where billing was already
		// connected.
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnect;
		UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= BuyCarInAppFinished;
        if (result.isSuccess)
        {
            AnalyticsManager.TrackInApp(result.product.id, "Success");
            AnalyticsManager.TrackCarBuying(PlayerCars[BuyCarInAppIndex].SpriteName);
            _audioManager.PlayBuySound();
        }
        else
        {
            AnalyticsManager.TrackInApp(result.product.id, "Fail");
        }
        MNP.HidePreloader();
        // Ownership is reread from the store rather than set from the result, and the car is
        // selected only if it is now owned.
        UpdateCarStates();
        if (PlayerCars[BuyCarInAppIndex].IsBought)
        {
            SelectCar(BuyCarInAppIndex);
        }
    }

    /// <summary>
    /// Wraps any index into the array; with 5 cars, 7 becomes 2 and -1 becomes 4.
    /// </summary>
    public int GetIndex(int index)
    {
        while (index >= PlayerCars.Length)
        {
            index -= PlayerCars.Length;
        }
        while (index < 0)
        {
            index += PlayerCars.Length;
        }
        return index;
    }
}
