using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>
	/// Spending and buying as the start plays it: the world map's gem button, the premium menu's packs and the store's answer.
	/// </summary>
	public class PurchaseTests : StartFixture
	{
		const string k_modal = "UI Root/Camera/ModalPanel/ModalDialogGeneric1Button(Clone)";

		static string Text(string path)
		{
			return GameObject.Find(path).GetComponent<UILabel>().text;
		}

		void BuyTheFirstGemPack()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			Tap(k_worldMapUI + "/PremiumPurchaseButton");
			Assert.Equal("+100", Text(k_worldMapUI + "/PremiumMenu_Menu/Grid/NGUI_PremiumMenu_Scroll_Item(Clone)/m_premiumCurrencyAmount"));
			Tap(k_worldMapUI + "/PremiumMenu_Menu/Grid/NGUI_PremiumMenu_Scroll_Item(Clone)");
		}

		[Fact]
		public void TheStoreDeclinesAGemPackAndNoGemsAreCredited()
		{
			BuyTheFirstGemPack();

			Assert.Equal("Purchase Declined", Text(k_modal + "/m_header"));
			Assert.Equal(0, Currencies.CurrencyAmounts[CurrencyID.Premium]);
		}

		[Fact]
		public void AGemPackTheStoreCompletesIsCreditedAndShownWhileItsReceiptIsVerified()
		{
			InnerMetrics.HasEverFailedIapVerification = false;
			UnityPurchasing.TestPurchasesSucceed = true;
			try
			{
				BuyTheFirstGemPack();
			}
			finally
			{
				UnityPurchasing.TestPurchasesSucceed = false;
			}

			Assert.Equal(100, Currencies.CurrencyAmounts[CurrencyID.Premium]);
			Assert.True(GameObject.Find(k_worldMapUI + "/BoughtGemsModal") != null);
			// the receipt goes to the verification server on this machine, where nothing answers: the gems stay, the failure is noted
			MockHttpApi.StepUntil(() => InnerMetrics.HasEverFailedIapVerification);
			Assert.Equal(100, Currencies.CurrencyAmounts[CurrencyID.Premium]);
		}
	}
}
