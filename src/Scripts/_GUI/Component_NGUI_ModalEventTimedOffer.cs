/*
 * Shows a timed event offer. Show starts the transition and fills in the gold, gem and resource
 * amounts as "+N", along with the price text and the resource sprite. Purchase starts buying the
 * timed offer pack taken from its definition, then hides the dialog.
 */
using BrataRen.MergeDragons;
using UnityEngine;

public class Component_NGUI_ModalEventTimedOffer : MonoBehaviour {

     public Component_NGUI_UITransition m_transitioner;

     public UILabel goldAmountLabel;
     public UILabel gemAmountLabel;
     public UILabel resourceAmountLabel;
     public UISprite resourceIcon;
     public UILabel priceLabel;
     public UILabel discountLabel;
     
     public void Show(GGTimedEventOffer eventOffer, string resourceId, string price)
     {
          m_transitioner.Show();
          goldAmountLabel.text = string.Format("+{0}", eventOffer.goldAmount);
          gemAmountLabel.text = string.Format("+{0}", eventOffer.gemAmount);
          resourceAmountLabel.text = string.Format("+{0}", eventOffer.resourceAmount);
          priceLabel.text = price;
          // The resource id is used directly as the sprite name.
          resourceIcon.spriteName = resourceId;
     }

     public void Hide()
     {
          m_transitioner.Hide();
     }

     public void Purchase()
     {
         Billing.Instance.TryMakePurchase(PremiumCurrencyPackDefinition.GetTimedEventOffer());
         Hide();
     }
}
