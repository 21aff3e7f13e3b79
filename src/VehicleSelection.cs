/*
 * Shows one car at a time from Garage.PlayerCars and keeps a preview index that is stepped through
 * Garage.GetIndex. Every change refreshes the sprite and shows exactly one of three buttons:
 * replay for owned cars, coin buy, or in-app buy. Previewing an owned car also makes it the
 * selected car. Garage's PlayerCarChanged event resets the preview to the selected car.
 */
using UnityEngine;

public class VehicleSelection : MonoBehaviour
{
  private Garage _garage;

  private int _carPreviewIndex;
  private tk2dSprite _carPreviewSprite;

  public tk2dUIItem ReplayButton;
  public tk2dUIItem BuyButton;
  public tk2dUIItem BuyInAppButton;

  private void Awake()
  {
    _garage = FindObjectOfType<Garage>();
    _garage.PlayerCarChanged += UpdatePreviewIndex;

    _carPreviewSprite = transform.Find("Car").GetComponent<tk2dSprite>();
    _carPreviewIndex = int.MaxValue;
    UpdatePreviewIndex();
  }

  public void NextCar()
  {
    // The stepped index goes through Garage.GetIndex before it is used, so stepping past either
    // end is left to that method.
    _carPreviewIndex = _garage.GetIndex(_carPreviewIndex + 1);
    UpdatePreview();
  }

  public void PreviousCar()
  {
    _carPreviewIndex = _garage.GetIndex(_carPreviewIndex - 1);
    UpdatePreview();
  }

  public void BuyCar()
  {
    // BuyCar may leave the car unbought. The car is selected only if IsBought reads true
    // afterwards.
    _garage.BuyCar(_carPreviewIndex);

    if (!_garage.PlayerCars[_carPreviewIndex].IsBought)
    {
      return;
    }

    _garage.SelectCar(_carPreviewIndex);
  }

  public void BuyInApp()
  {
    _garage.BuyCarInApp(_carPreviewIndex);
  }

  private void UpdatePreviewIndex()
  {
    _carPreviewIndex = _garage.SelectedCar;
    UpdatePreview();
  }

  private void UpdatePreview()
  {
    // States are refreshed first so IsBought and IsInApp are current when read below.
    _garage.UpdateCarStates();

    var car = _garage.PlayerCars[_carPreviewIndex];
    _carPreviewSprite.SetSprite(car.SpriteName);

    if (car.IsBought)
    {
      // Viewing an owned car selects it. The call is skipped when it is already selected.
      if (_carPreviewIndex != _garage.SelectedCar)
      {
        _garage.SelectCar(_carPreviewIndex);
      }

      ReplayButton.gameObject.SetActive(true);
      BuyButton.gameObject.SetActive(false);
      BuyInAppButton.gameObject.SetActive(false);
    }
    else if (car.IsInApp)
    {
      ReplayButton.gameObject.SetActive(false);
      BuyButton.gameObject.SetActive(false);
      BuyInAppButton.gameObject.SetActive(true);

      UM_InAppProduct product = UM_InAppPurchaseManager.instance.GetProductById(car.InAppId);
      TextMesh buyInAppText = BuyInAppButton.GetComponentInChildren<TextMesh>();
      buyInAppText.text = product.Price;
      BuyInAppButton.GetComponentInChildren<PixelateFont>().Pixelate();

      // Button width is the text width plus 0.5, rounded up, times 8, with a minimum of 48. A
      // width of 6.0 gives ceil(6.5) × 8 = 56. A width of 3.2 gives 32, which is raised to 48.
      var textWidth = BuyInAppButton.GetComponentInChildren<TextMesh>().renderer.bounds.size.x;
      textWidth = Mathf.Ceil(textWidth + 0.5f) * 8f;

      tk2dSlicedSprite button = BuyInAppButton.GetComponentInChildren<tk2dSlicedSprite>();
      Vector2 size = button.dimensions;
      size.x = Mathf.Max(48f, textWidth);
      button.dimensions = size;
    }
    else
    {
      ReplayButton.gameObject.SetActive(false);
      BuyButton.gameObject.SetActive(true);
      BuyInAppButton.gameObject.SetActive(false);
      BuyButton.GetComponentInChildren<tk2dTextMesh>().text = car.Price.ToString();

      // Exactly one of the two graphics is active, chosen by Garage.CanBuy for this car.
      GameObject enabled = BuyButton.transform.Find("ButtonGraphicEnabled").gameObject;
      GameObject disabled = BuyButton.transform.Find("ButtonGraphicDisabled").gameObject;

      enabled.SetActive(_garage.CanBuy(_carPreviewIndex));
      disabled.SetActive(!enabled.activeSelf);
    }
  }
}
