/*
 * Each frame mirrors the binding's button state onto this button. A hidden state deactivates the
 * sprite's object, and each of the other listed states picks its own sprite name. Visibility and
 * sprite change only when they differ, and clicks are forwarded only while the sprite is visible.
 */
using UnityEngine;

public class GiftizButton : MonoBehaviour {
    
    public string NakedSpriteName;
    public string BadgeSpriteName;
    public string WarningSpriteName;
    public tk2dSprite Sprite;

    public void OnClick() {
        if (Sprite.gameObject.activeInHierarchy) {
            GiftizBinding.buttonClicked ();
        }
    }

    // Update is called once per frame
    void Update () {

        UpdateButtonSprite();
    }

    private void UpdateButtonSprite() {        
        bool buttonVisibility = true;
        // Starting from the current name means any state not listed keeps the present sprite.
        string spriteName = Sprite.CurrentSprite.name;
        switch (GiftizBinding.giftizButtonState) {
            case GiftizBinding.GiftizButtonState.HIDE :
                buttonVisibility = false;
                break;
            case GiftizBinding.GiftizButtonState.NAKED :
                spriteName = NakedSpriteName;
                break;
            case GiftizBinding.GiftizButtonState.BADGE :
                spriteName = BadgeSpriteName;
                break;
            case GiftizBinding.GiftizButtonState.WARNING :
                spriteName = WarningSpriteName;
                break;
        }
        
        if (Sprite.gameObject.activeSelf != buttonVisibility) {
            Sprite.gameObject.SetActive (buttonVisibility);
        }
        
        if (spriteName != Sprite.CurrentSprite.name) {
            Sprite.SetSprite (spriteName);
        }
    }
}
