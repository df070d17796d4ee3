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
		const string k_modalPanel = "UI Root/Camera/ModalPanel/";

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
	
		[Fact]
		public void TooFewChalicesForALevelOfferARefillThatChargesGemsForEachMissingChalice()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			Currencies.Charge(CurrencyID.Energy, 15);
			Currencies.Credit(CurrencyID.Premium, 40);

			Tap("WorldMapManager/Level_Grove_1");
			Tap(k_worldMapUI + "/LevelInfoPanel/PlayButton");
			Assert.Equal("Not Enough Chalices", Text(k_modalPanel + "ModalDialogGeneric2Button(Clone)/m_header"));
			Assert.Contains("costs 8 chalices", Text(k_modalPanel + "ModalDialogGeneric2Button(Clone)/m_body"));
			Tap(k_modalPanel + "ModalDialogGeneric2Button(Clone)/GreenButton");
			Assert.Equal("30", Text(k_modalPanel + "ModalDialogConfirmPurchase(Clone)/m_confirmButton/m_costLabel"));
			Tap(k_modalPanel + "ModalDialogConfirmPurchase(Clone)/m_confirmButton");

			Assert.Equal(10, Currencies.CurrencyAmounts[CurrencyID.Premium]);
			Assert.Equal(20, Currencies.CurrencyAmounts[CurrencyID.Energy]);
			Assert.Equal(SceneID.Scene_WorldMap.ToString(), Application.loadedLevelName);
		}
	}
}
