using UnityEngine;

namespace I2.Loc
{
#if UNITY_EDITOR
	[UnityEditor.InitializeOnLoad]
#endif
	public static class ScriptLocalization
	{
		#region Methods
		public static string Get( string Term ) { return LocalizationManager.GetTermTranslation( Term, LocalizationManager.IsRight2Left, 0, false ); }
		public static string Get( string Term, bool FixForRTL ) { return LocalizationManager.GetTermTranslation( Term, FixForRTL, 0, false ); }
		public static string Get( string Term, bool FixForRTL, int maxLineLengthForRTL ) { return LocalizationManager.GetTermTranslation( Term, FixForRTL, maxLineLengthForRTL, false ); }
		public static string Get( string Term, bool FixForRTL, int maxLineLengthForRTL, bool ignoreNumbers ) { return LocalizationManager.GetTermTranslation(Term,FixForRTL, maxLineLengthForRTL, ignoreNumbers); }
		#endregion

		public static class Script
		{
			public static string ActionText_Build {
				get {return ScriptLocalization.Get ("Script/ActionText_Build");}
			}

			public static string ActionText_Destroy {
				get {return ScriptLocalization.Get ("Script/ActionText_Destroy");}
			}

			public static string ActionText_Harvest {
				get {return ScriptLocalization.Get ("Script/ActionText_Harvest");}
			}

			public static string Activate {
				get {return ScriptLocalization.Get ("Script/Activate");}
			}

			public static string AddTime {
				get {return ScriptLocalization.Get ("Script/AddTime");}
			}

			public static string Android_BackExitConfirm_Body {
				get {return ScriptLocalization.Get ("Script/Android_BackExitConfirm_Body");}
			}

			public static string Android_BackExitConfirm_Header {
				get {return ScriptLocalization.Get ("Script/Android_BackExitConfirm_Header");}
			}

			public static string Banner_AllLandHealed {
				get {return ScriptLocalization.Get ("Script/Banner_AllLandHealed");}
			}

			public static string Bonus {
				get {return ScriptLocalization.Get ("Script/Bonus");}
			}

			public static string BonusVault {
				get {return ScriptLocalization.Get ("Script/BonusVault");}
			}

			public static string Bronze_Chest {
				get {return ScriptLocalization.Get ("Script/Bronze_Chest");}
			}

			public static string Button_Accept {
				get {return ScriptLocalization.Get ("Script/Button_Accept");}
			}

			public static string Button_Awesome {
				get {return ScriptLocalization.Get ("Script/Button_Awesome");}
			}

			public static string Button_Cancel {
				get {return ScriptLocalization.Get ("Script/Button_Cancel");}
			}

			public static string Button_Continue {
				get {return ScriptLocalization.Get ("Script/Button_Continue");}
			}

			public static string Button_Disable {
				get {return ScriptLocalization.Get ("Script/Button_Disable");}
			}

			public static string Button_Discuss {
				get {return ScriptLocalization.Get ("Script/Button_Discuss");}
			}

			public static string Button_EmailDev {
				get {return ScriptLocalization.Get ("Script/Button_EmailDev");}
			}

			public static string Button_Enable {
				get {return ScriptLocalization.Get ("Script/Button_Enable");}
			}

			public static string Button_Exit {
				get {return ScriptLocalization.Get ("Script/Button_Exit");}
			}

			public static string Button_Finish {
				get {return ScriptLocalization.Get ("Script/Button_Finish");}
			}

			public static string Button_GotIt {
				get {return ScriptLocalization.Get ("Script/Button_GotIt");}
			}

			public static string Button_Hail {
				get {return ScriptLocalization.Get ("Script/Button_Hail");}
			}

			public static string Button_HideThis {
				get {return ScriptLocalization.Get ("Script/Button_HideThis");}
			}

			public static string Button_Merge {
				get {return ScriptLocalization.Get ("Script/Button_Merge");}
			}

			public static string Button_NoThanks {
				get {return ScriptLocalization.Get ("Script/Button_NoThanks");}
			}

			public static string Button_Okay {
				get {return ScriptLocalization.Get ("Script/Button_Okay");}
			}

			public static string Button_OkayExclaim {
				get {return ScriptLocalization.Get ("Script/Button_OkayExclaim");}
			}

			public static string Button_PlayCamp {
				get {return ScriptLocalization.Get ("Script/Button_PlayCamp");}
			}

			public static string Button_Reset {
				get {return ScriptLocalization.Get ("Script/Button_Reset");}
			}

			public static string Button_ResetTutorial {
				get {return ScriptLocalization.Get ("Script/Button_ResetTutorial");}
			}

			public static string Button_ResetTutorialQuestion {
				get {return ScriptLocalization.Get ("Script/Button_ResetTutorialQuestion");}
			}

			public static string Button_Right {
				get {return ScriptLocalization.Get ("Script/Button_Right");}
			}

			public static string Button_SaveAndClose {
				get {return ScriptLocalization.Get ("Script/Button_SaveAndClose");}
			}

			public static string Button_Sell {
				get {return ScriptLocalization.Get ("Script/Button_Sell");}
			}

			public static string Button_StayHere {
				get {return ScriptLocalization.Get ("Script/Button_StayHere");}
			}

			public static string Button_Sweet {
				get {return ScriptLocalization.Get ("Script/Button_Sweet");}
			}

			public static string Button_TOGGLE {
				get {return ScriptLocalization.Get ("Script/Button_TOGGLE");}
			}

			public static string Button_Trash {
				get {return ScriptLocalization.Get ("Script/Button_Trash");}
			}

			public static string Button_WatchForEgg {
				get {return ScriptLocalization.Get ("Script/Button_WatchForEgg");}
			}

			public static string ButtonBuyInShop {
				get {return ScriptLocalization.Get ("Script/ButtonBuyInShop");}
			}

			public static string ButtonGetGems {
				get {return ScriptLocalization.Get ("Script/ButtonGetGems");}
			}

			public static string ButtonGetMoreTime {
				get {return ScriptLocalization.Get ("Script/ButtonGetMoreTime");}
			}

			public static string ButtonJustExit {
				get {return ScriptLocalization.Get ("Script/ButtonJustExit");}
			}

			public static string CampActionsLabel {
				get {return ScriptLocalization.Get ("Script/CampActionsLabel");}
			}

			public static string Challenge_PlayChallenge {
				get {return ScriptLocalization.Get ("Script/Challenge_PlayChallenge");}
			}

			public static string Challenge_Start_Go {
				get {return ScriptLocalization.Get ("Script/Challenge_Start_Go");}
			}

			public static string Challenge_Start_Goal {
				get {return ScriptLocalization.Get ("Script/Challenge_Start_Goal");}
			}

			public static string Challenge_Start_Make {
				get {return ScriptLocalization.Get ("Script/Challenge_Start_Make");}
			}

			public static string Challenge_Start_Ready {
				get {return ScriptLocalization.Get ("Script/Challenge_Start_Ready");}
			}

			public static string Challenge_Start_ReadyIn {
				get {return ScriptLocalization.Get ("Script/Challenge_Start_ReadyIn");}
			}

			public static string Challenge_Start_Set {
				get {return ScriptLocalization.Get ("Script/Challenge_Start_Set");}
			}

			public static string Challenge_Type {
				get {return ScriptLocalization.Get ("Script/Challenge_Type");}
			}

			public static string Challenge_Type_Horde {
				get {return ScriptLocalization.Get ("Script/Challenge_Type_Horde");}
			}

			public static string Challenge_Type_Rush {
				get {return ScriptLocalization.Get ("Script/Challenge_Type_Rush");}
			}

			public static string Challenge_Type_Trick {
				get {return ScriptLocalization.Get ("Script/Challenge_Type_Trick");}
			}

			public static string Chest_Full {
				get {return ScriptLocalization.Get ("Script/Chest_Full");}
			}

			public static string Chest_Guaranteed {
				get {return ScriptLocalization.Get ("Script/Chest_Guaranteed");}
			}

			public static string Chest_Precious {
				get {return ScriptLocalization.Get ("Script/Chest_Precious");}
			}

			public static string Chest_Room_Collect {
				get {return ScriptLocalization.Get ("Script/Chest_Room_Collect");}
			}

			public static string Chest_Tier {
				get {return ScriptLocalization.Get ("Script/Chest_Tier");}
			}

			public static string ChildMode_CurrentSetting {
				get {return ScriptLocalization.Get ("Script/ChildMode_CurrentSetting");}
			}

			public static string ChildMode_Disable {
				get {return ScriptLocalization.Get ("Script/ChildMode_Disable");}
			}

			public static string ChildMode_Enable {
				get {return ScriptLocalization.Get ("Script/ChildMode_Enable");}
			}

			public static string ChildMode_IncorrectCode {
				get {return ScriptLocalization.Get ("Script/ChildMode_IncorrectCode");}
			}

			public static string Cloud_Modal_CannotConnectGeneric_Body {
				get {return ScriptLocalization.Get ("Script/Cloud_Modal_CannotConnectGeneric_Body");}
			}

			public static string Cloud_Modal_CannotConnectGeneric_Header {
				get {return ScriptLocalization.Get ("Script/Cloud_Modal_CannotConnectGeneric_Header");}
			}

			public static string Cloud_Modal_ConnectFB_Fail_Body {
				get {return ScriptLocalization.Get ("Script/Cloud_Modal_ConnectFB_Fail_Body");}
			}

			public static string Cloud_Modal_ConnectFB_Fail_Header {
				get {return ScriptLocalization.Get ("Script/Cloud_Modal_ConnectFB_Fail_Header");}
			}

			public static string Cloud_Modal_ConnectFB_Success_Body {
				get {return ScriptLocalization.Get ("Script/Cloud_Modal_ConnectFB_Success_Body");}
			}

			public static string Cloud_Modal_ConnectFB_Success_Header {
				get {return ScriptLocalization.Get ("Script/Cloud_Modal_ConnectFB_Success_Header");}
			}

			public static string Cloud_Modal_DisconnectFB_Success_Body {
				get {return ScriptLocalization.Get ("Script/Cloud_Modal_DisconnectFB_Success_Body");}
			}

			public static string Cloud_Modal_DisconnectFB_Success_Header {
				get {return ScriptLocalization.Get ("Script/Cloud_Modal_DisconnectFB_Success_Header");}
			}

			public static string Cloud_Modal_RetrieveSaveFailed_Body {
				get {return ScriptLocalization.Get ("Script/Cloud_Modal_RetrieveSaveFailed_Body");}
			}

			public static string Cloud_Modal_RetrieveSaveFailed_Header {
				get {return ScriptLocalization.Get ("Script/Cloud_Modal_RetrieveSaveFailed_Header");}
			}

			public static string Cloud_Problem_Dialog_Body {
				get {return ScriptLocalization.Get ("Script/Cloud_Problem_Dialog_Body");}
			}

			public static string Cloud_Problem_Dialog_Header {
				get {return ScriptLocalization.Get ("Script/Cloud_Problem_Dialog_Header");}
			}

			public static string CloudSave {
				get {return ScriptLocalization.Get ("Script/CloudSave");}
			}

			public static string CloudSave_DragonPowerProgress {
				get {return ScriptLocalization.Get ("Script/CloudSave_DragonPowerProgress");}
			}

			public static string CloudSave_FirstTimeGems_Received_Body {
				get {return ScriptLocalization.Get ("Script/CloudSave_FirstTimeGems_Received_Body");}
			}

			public static string CloudSave_FirstTimeGems_Received_Header {
				get {return ScriptLocalization.Get ("Script/CloudSave_FirstTimeGems_Received_Header");}
			}

			public static string CloudSave_LastSave_Days_Plural {
				get {return ScriptLocalization.Get ("Script/CloudSave_LastSave_Days_Plural");}
			}

			public static string CloudSave_LastSave_Days_Singular {
				get {return ScriptLocalization.Get ("Script/CloudSave_LastSave_Days_Singular");}
			}

			public static string CloudSave_LastSave_Hours_Plural {
				get {return ScriptLocalization.Get ("Script/CloudSave_LastSave_Hours_Plural");}
			}

			public static string CloudSave_LastSave_Hours_Singular {
				get {return ScriptLocalization.Get ("Script/CloudSave_LastSave_Hours_Singular");}
			}

			public static string CloudSave_LastSave_JustNow {
				get {return ScriptLocalization.Get ("Script/CloudSave_LastSave_JustNow");}
			}

			public static string CloudSave_LastSave_Minutes_Plural {
				get {return ScriptLocalization.Get ("Script/CloudSave_LastSave_Minutes_Plural");}
			}

			public static string CloudSave_LastSave_Minutes_Singular {
				get {return ScriptLocalization.Get ("Script/CloudSave_LastSave_Minutes_Singular");}
			}

			public static string CloudSave_LastSave_Preface {
				get {return ScriptLocalization.Get ("Script/CloudSave_LastSave_Preface");}
			}

			public static string CloudSave_LastSave_SavingNow {
				get {return ScriptLocalization.Get ("Script/CloudSave_LastSave_SavingNow");}
			}

			public static string CloudSave_SaveFound_MostProgress {
				get {return ScriptLocalization.Get ("Script/CloudSave_SaveFound_MostProgress");}
			}

			public static string CloudSave_SaveFound_When {
				get {return ScriptLocalization.Get ("Script/CloudSave_SaveFound_When");}
			}

			public static string CloudSave_StarProgress {
				get {return ScriptLocalization.Get ("Script/CloudSave_StarProgress");}
			}

			public static string CloudSave_Upload_UploadConfirm_Body {
				get {return ScriptLocalization.Get ("Script/CloudSave_Upload_UploadConfirm_Body");}
			}

			public static string CloudSave_Upload_UploadConfirm_Button {
				get {return ScriptLocalization.Get ("Script/CloudSave_Upload_UploadConfirm_Button");}
			}

			public static string CloudSave_Upload_UploadConfirm_Header {
				get {return ScriptLocalization.Get ("Script/CloudSave_Upload_UploadConfirm_Header");}
			}

			public static string CloudSave_Upload_UploadFail_Body {
				get {return ScriptLocalization.Get ("Script/CloudSave_Upload_UploadFail_Body");}
			}

			public static string CloudSave_Upload_UploadFail_Header {
				get {return ScriptLocalization.Get ("Script/CloudSave_Upload_UploadFail_Header");}
			}

			public static string CloudSave_Upload_UploadSuccess_Body {
				get {return ScriptLocalization.Get ("Script/CloudSave_Upload_UploadSuccess_Body");}
			}

			public static string CloudSave_Upload_UploadSuccess_Header {
				get {return ScriptLocalization.Get ("Script/CloudSave_Upload_UploadSuccess_Header");}
			}

			public static string CoinStorage {
				get {return ScriptLocalization.Get ("Script/CoinStorage");}
			}

			public static string ComboBonus {
				get {return ScriptLocalization.Get ("Script/ComboBonus");}
			}

			public static string Competition_Dec_2017_End_Event_First {
				get {return ScriptLocalization.Get ("Script/Competition_Dec_2017_End_Event_First");}
			}

			public static string Competition_Dec_2017_End_Event_Second {
				get {return ScriptLocalization.Get ("Script/Competition_Dec_2017_End_Event_Second");}
			}

			public static string Competition_Dec_2017_End_Event_Th {
				get {return ScriptLocalization.Get ("Script/Competition_Dec_2017_End_Event_Th");}
			}

			public static string Competition_Dec_2017_End_Event_Third {
				get {return ScriptLocalization.Get ("Script/Competition_Dec_2017_End_Event_Third");}
			}

			public static string Competition_Dec_2017_End_Event_Title {
				get {return ScriptLocalization.Get ("Script/Competition_Dec_2017_End_Event_Title");}
			}

			public static string Competition_Dec_2017_Extra_Life_Full_Refill {
				get {return ScriptLocalization.Get ("Script/Competition_Dec_2017_Extra_Life_Full_Refill");}
			}

			public static string Competition_Dec_2017_Leadeboard_Final_Results {
				get {return ScriptLocalization.Get ("Script/Competition_Dec_2017_Leadeboard_Final_Results");}
			}

			public static string Competition_Dec_2017_Level_Score_Threshold1 {
				get {return ScriptLocalization.Get ("Script/Competition_Dec_2017_Level_Score_Threshold1");}
			}

			public static string Competition_Dec_2017_Name {
				get {return ScriptLocalization.Get ("Script/Competition_Dec_2017_Name");}
			}

			public static string Competition_Dec_2017_Player_Name_Title {
				get {return ScriptLocalization.Get ("Script/Competition_Dec_2017_Player_Name_Title");}
			}

			public static string Competition_Dec_2017_Shop_Get_x {
				get {return ScriptLocalization.Get ("Script/Competition_Dec_2017_Shop_Get_x");}
			}

			public static string Competition_Dec_2017_Tier_Bronze {
				get {return ScriptLocalization.Get ("Script/Competition_Dec_2017_Tier_Bronze");}
			}

			public static string Competition_Dec_2017_Tier_Diamond {
				get {return ScriptLocalization.Get ("Script/Competition_Dec_2017_Tier_Diamond");}
			}

			public static string Competition_Dec_2017_Tier_Gold {
				get {return ScriptLocalization.Get ("Script/Competition_Dec_2017_Tier_Gold");}
			}

			public static string Competition_Dec_2017_Tier_Platinum {
				get {return ScriptLocalization.Get ("Script/Competition_Dec_2017_Tier_Platinum");}
			}

			public static string Competition_Dec_2017_Tier_Silver {
				get {return ScriptLocalization.Get ("Script/Competition_Dec_2017_Tier_Silver");}
			}

			public static string Competition_Dec_2017_Welcome_Desc {
				get {return ScriptLocalization.Get ("Script/Competition_Dec_2017_Welcome_Desc");}
			}

			public static string Competition_NoMovesLeft {
				get {return ScriptLocalization.Get ("Script/Competition_NoMovesLeft");}
			}

			public static string Competition_NoMovesLeft_Details {
				get {return ScriptLocalization.Get ("Script/Competition_NoMovesLeft_Details");}
			}

			public static string Competition_Spin {
				get {return ScriptLocalization.Get ("Script/Competition_Spin");}
			}

			public static string ContentsPerished {
				get {return ScriptLocalization.Get ("Script/ContentsPerished");}
			}

			public static string Currency_Coins_Plural {
				get {return ScriptLocalization.Get ("Script/Currency_Coins_Plural");}
			}

			public static string Currency_Coins_Singular {
				get {return ScriptLocalization.Get ("Script/Currency_Coins_Singular");}
			}

			public static string Currency_Energy_Plural {
				get {return ScriptLocalization.Get ("Script/Currency_Energy_Plural");}
			}

			public static string Currency_Energy_Singular {
				get {return ScriptLocalization.Get ("Script/Currency_Energy_Singular");}
			}

			public static string Currency_Premium_Plural {
				get {return ScriptLocalization.Get ("Script/Currency_Premium_Plural");}
			}

			public static string Currency_Premium_Singular {
				get {return ScriptLocalization.Get ("Script/Currency_Premium_Singular");}
			}

			public static string Currency_Stone_Plural {
				get {return ScriptLocalization.Get ("Script/Currency_Stone_Plural");}
			}

			public static string Currency_Stone_Singular {
				get {return ScriptLocalization.Get ("Script/Currency_Stone_Singular");}
			}

			public static string Currency_StoneBricks {
				get {return ScriptLocalization.Get ("Script/Currency_StoneBricks");}
			}

			public static string CurrentGame {
				get {return ScriptLocalization.Get ("Script/CurrentGame");}
			}

			public static string Daily_Quest__Giver_Thanks_01 {
				get {return ScriptLocalization.Get ("Script/Daily_Quest _Giver_Thanks_01");}
			}

			public static string Daily_Quest__Giver_Thanks_02 {
				get {return ScriptLocalization.Get ("Script/Daily_Quest _Giver_Thanks_02");}
			}

			public static string Daily_Quest__Giver_Thanks_03 {
				get {return ScriptLocalization.Get ("Script/Daily_Quest _Giver_Thanks_03");}
			}

			public static string Daily_Quest__Giver_UI_ReturnsIn {
				get {return ScriptLocalization.Get ("Script/Daily_Quest _Giver_UI_ReturnsIn");}
			}

			public static string Daily_Quest__Giver_UI_TimeLeft {
				get {return ScriptLocalization.Get ("Script/Daily_Quest _Giver_UI_TimeLeft");}
			}

			public static string Daily_Quest__Giver_UI_YourHelp {
				get {return ScriptLocalization.Get ("Script/Daily_Quest _Giver_UI_YourHelp");}
			}

			public static string Daily_Quest_Complete {
				get {return ScriptLocalization.Get ("Script/Daily_Quest_Complete");}
			}

			public static string Daily_Quest_Giver_Intro_01 {
				get {return ScriptLocalization.Get ("Script/Daily_Quest_Giver_Intro_01");}
			}

			public static string Daily_Quest_Giver_Intro_02 {
				get {return ScriptLocalization.Get ("Script/Daily_Quest_Giver_Intro_02");}
			}

			public static string Daily_Quest_Giver_Intro_03 {
				get {return ScriptLocalization.Get ("Script/Daily_Quest_Giver_Intro_03");}
			}

			public static string Daily_Quest_Giver_Intro_04 {
				get {return ScriptLocalization.Get ("Script/Daily_Quest_Giver_Intro_04");}
			}

			public static string Daily_Quest_Giver_Intro_05 {
				get {return ScriptLocalization.Get ("Script/Daily_Quest_Giver_Intro_05");}
			}

			public static string Daily_Quest_Giver_Intro_06 {
				get {return ScriptLocalization.Get ("Script/Daily_Quest_Giver_Intro_06");}
			}

			public static string Daily_Quest_Giver_Intro_07 {
				get {return ScriptLocalization.Get ("Script/Daily_Quest_Giver_Intro_07");}
			}

			public static string Daily_Quest_Giver_Intro_08 {
				get {return ScriptLocalization.Get ("Script/Daily_Quest_Giver_Intro_08");}
			}

			public static string Daily_Quest_Giver_Intro_09 {
				get {return ScriptLocalization.Get ("Script/Daily_Quest_Giver_Intro_09");}
			}

			public static string Daily_Quest_Giver_Intro_10 {
				get {return ScriptLocalization.Get ("Script/Daily_Quest_Giver_Intro_10");}
			}

			public static string Days {
				get {return ScriptLocalization.Get ("Script/Days");}
			}

			public static string December_Event_Name_Christmas {
				get {return ScriptLocalization.Get ("Script/December_Event_Name_Christmas");}
			}

			public static string Dialog_Battery_BatterySaver {
				get {return ScriptLocalization.Get ("Script/Dialog_Battery_BatterySaver");}
			}

			public static string Dialog_Battery_HighPerformance {
				get {return ScriptLocalization.Get ("Script/Dialog_Battery_HighPerformance");}
			}

			public static string Dialog_BoughtGems_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_BoughtGems_Body");}
			}

			public static string Dialog_CampButtonFail_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_CampButtonFail_Body");}
			}

			public static string Dialog_CampButtonFail_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_CampButtonFail_Title");}
			}

			public static string Dialog_CampStarTally_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_CampStarTally_Body");}
			}

			public static string Dialog_CannotSpendGemsChild_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_CannotSpendGemsChild_Body");}
			}

			public static string Dialog_CannotSpendGemsChild_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_CannotSpendGemsChild_Title");}
			}

			public static string Dialog_ChildMode_Directions_Disable {
				get {return ScriptLocalization.Get ("Script/Dialog_ChildMode_Directions_Disable");}
			}

			public static string Dialog_ChildMode_Directions_Enable {
				get {return ScriptLocalization.Get ("Script/Dialog_ChildMode_Directions_Enable");}
			}

			public static string Dialog_CollectDailyGems_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_CollectDailyGems_Body");}
			}

			public static string Dialog_ConfirmMerge_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_ConfirmMerge_Body");}
			}

			public static string Dialog_ConfirmPurchase_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_ConfirmPurchase_Body");}
			}

			public static string Dialog_ConfirmPurchase_Header {
				get {return ScriptLocalization.Get ("Script/Dialog_ConfirmPurchase_Header");}
			}

			public static string Dialog_ConfirmUnlock_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_ConfirmUnlock_Body");}
			}

			public static string Dialog_DailyGems_Confirm_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_DailyGems_Confirm_Body");}
			}

			public static string Dialog_DisableChildMode_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_DisableChildMode_Body");}
			}

			public static string Dialog_DisableChildMode_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_DisableChildMode_Title");}
			}

			public static string Dialog_DiscussConfirm_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_DiscussConfirm_Body");}
			}

			public static string Dialog_DiscussConfirm_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_DiscussConfirm_Title");}
			}

			public static string Dialog_DragonPowerInfo_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_DragonPowerInfo_Body");}
			}

			public static string Dialog_EmailTheDev_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_EmailTheDev_Body");}
			}

			public static string Dialog_EmailTheDev_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_EmailTheDev_Title");}
			}

			public static string Dialog_EnableChildMode_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_EnableChildMode_Body");}
			}

			public static string Dialog_EnableChildMode_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_EnableChildMode_Title");}
			}

			public static string Dialog_Energy_Full {
				get {return ScriptLocalization.Get ("Script/Dialog_Energy_Full");}
			}

			public static string Dialog_LevelInfo_DragonPower_None {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelInfo_DragonPower_None");}
			}

			public static string Dialog_LevelInfo_DragonPower_TallyA {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelInfo_DragonPower_TallyA");}
			}

			public static string Dialog_LevelInfo_DragonPower_TallyB {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelInfo_DragonPower_TallyB");}
			}

			public static string Dialog_LevelInfo_FastestTime_None {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelInfo_FastestTime_None");}
			}

			public static string Dialog_LevelInfo_FastestTime_Tally {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelInfo_FastestTime_Tally");}
			}

			public static string Dialog_LevelInfo_FastestTime_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelInfo_FastestTime_Title");}
			}

			public static string Dialog_LevelInfo_HealedLand_None {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelInfo_HealedLand_None");}
			}

			public static string Dialog_LevelInfo_HealedLand_Tally {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelInfo_HealedLand_Tally");}
			}

			public static string Dialog_LevelInfo_HealedLand_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelInfo_HealedLand_Title");}
			}

			public static string Dialog_LevelInfo_HomeScore_None {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelInfo_HomeScore_None");}
			}

			public static string Dialog_LevelInfo_HomeScore_Tally {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelInfo_HomeScore_Tally");}
			}

			public static string Dialog_LevelInfo_HomeScore_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelInfo_HomeScore_Title");}
			}

			public static string Dialog_LevelInfo_Points_None {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelInfo_Points_None");}
			}

			public static string Dialog_LevelInfo_Points_Tally {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelInfo_Points_Tally");}
			}

			public static string Dialog_LevelInfo_Points_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelInfo_Points_Title");}
			}

			public static string Dialog_LevelLootInfo_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelLootInfo_Body");}
			}

			public static string Dialog_LevelStarsEarned_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelStarsEarned_Body");}
			}

			public static string Dialog_LevelStarsEarned_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelStarsEarned_Title");}
			}

			public static string Dialog_LevelUpdated_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelUpdated_Body");}
			}

			public static string Dialog_LevelUpdated_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_LevelUpdated_Title");}
			}

			public static string Dialog_MultiWinReward_Body_Plural {
				get {return ScriptLocalization.Get ("Script/Dialog_MultiWinReward_Body_Plural");}
			}

			public static string Dialog_MultiWinReward_Body_Singular {
				get {return ScriptLocalization.Get ("Script/Dialog_MultiWinReward_Body_Singular");}
			}

			public static string Dialog_MultiWinReward_Progress {
				get {return ScriptLocalization.Get ("Script/Dialog_MultiWinReward_Progress");}
			}

			public static string Dialog_NoBuilders_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_NoBuilders_Body");}
			}

			public static string Dialog_NoBuilders_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_NoBuilders_Title");}
			}

			public static string Dialog_NoEnergy_ShortcutToCamp_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_NoEnergy_ShortcutToCamp_Body");}
			}

			public static string Dialog_NoEnergy_ShortcutToCamp_Header {
				get {return ScriptLocalization.Get ("Script/Dialog_NoEnergy_ShortcutToCamp_Header");}
			}

			public static string Dialog_NotEnoughChalices_BodyA {
				get {return ScriptLocalization.Get ("Script/Dialog_NotEnoughChalices_BodyA");}
			}

			public static string Dialog_NotEnoughChalices_BodyB {
				get {return ScriptLocalization.Get ("Script/Dialog_NotEnoughChalices_BodyB");}
			}

			public static string Dialog_NotEnoughChalices_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_NotEnoughChalices_Title");}
			}

			public static string Dialog_NotEnoughGems_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_NotEnoughGems_Body");}
			}

			public static string Dialog_NotEnoughGems_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_NotEnoughGems_Title");}
			}

			public static string Dialog_NotEnoughSpace_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_NotEnoughSpace_Body");}
			}

			public static string Dialog_NotEnoughSpace_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_NotEnoughSpace_Title");}
			}

			public static string Dialog_PreRate_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_PreRate_Body");}
			}

			public static string Dialog_PreRate_Lots {
				get {return ScriptLocalization.Get ("Script/Dialog_PreRate_Lots");}
			}

			public static string Dialog_PreRate_Meh {
				get {return ScriptLocalization.Get ("Script/Dialog_PreRate_Meh");}
			}

			public static string Dialog_PreRate_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_PreRate_Title");}
			}

			public static string Dialog_ProfaneName_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_ProfaneName_Body");}
			}

			public static string Dialog_ProfaneName_Header {
				get {return ScriptLocalization.Get ("Script/Dialog_ProfaneName_Header");}
			}

			public static string Dialog_Purcahase_Cancelled_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_Purcahase_Cancelled_Title");}
			}

			public static string Dialog_Purcahase_Declined_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_Purcahase_Declined_Title");}
			}

			public static string Dialog_Purcahase_NotAvailable_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_Purcahase_NotAvailable_Body");}
			}

			public static string Dialog_Purcahase_NotInitialized_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_Purcahase_NotInitialized_Body");}
			}

			public static string Dialog_Purcahase_Unavailable_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_Purcahase_Unavailable_Title");}
			}

			public static string Dialog_Purcahse_BillingNotReady_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_Purcahse_BillingNotReady_Body");}
			}

			public static string Dialog_Purcahse_Declined_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_Purcahse_Declined_Body");}
			}

			public static string Dialog_Purcahse_ErrorUnknown_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_Purcahse_ErrorUnknown_Body");}
			}

			public static string Dialog_Purcahse_StillPending_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_Purcahse_StillPending_Body");}
			}

			public static string Dialog_Purcahse_Unavailable_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_Purcahse_Unavailable_Body");}
			}

			public static string Dialog_Purcahse_UserCancelled_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_Purcahse_UserCancelled_Body");}
			}

			public static string Dialog_Purchase_Error {
				get {return ScriptLocalization.Get ("Script/Dialog_Purchase_Error");}
			}

			public static string Dialog_Purchase_Fail_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_Purchase_Fail_Body");}
			}

			public static string Dialog_Purchase_Fail_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_Purchase_Fail_Title");}
			}

			public static string Dialog_Purchase_Incomplete_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_Purchase_Incomplete_Title");}
			}

			public static string Dialog_PurchaseFail_ChildMode_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_PurchaseFail_ChildMode_Body");}
			}

			public static string Dialog_PurchaseFail_ChildMode_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_PurchaseFail_ChildMode_Title");}
			}

			public static string Dialog_PurchasesRestored_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_PurchasesRestored_Body");}
			}

			public static string Dialog_PurchasesRestored_Header {
				get {return ScriptLocalization.Get ("Script/Dialog_PurchasesRestored_Header");}
			}

			public static string Dialog_PurchasesRestoreFailed_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_PurchasesRestoreFailed_Body");}
			}

			public static string Dialog_PurchasesRestoreFailed_Header {
				get {return ScriptLocalization.Get ("Script/Dialog_PurchasesRestoreFailed_Header");}
			}

			public static string Dialog_Rate_Success_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_Rate_Success_Body");}
			}

			public static string Dialog_Rate_Success_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_Rate_Success_Title");}
			}

			public static string Dialog_RefillChalices_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_RefillChalices_Body");}
			}

			public static string Dialog_RefillChalices_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_RefillChalices_Title");}
			}

			public static string Dialog_ResetLevel_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_ResetLevel_Body");}
			}

			public static string Dialog_ResetLevel_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_ResetLevel_Title");}
			}

			public static string Dialog_ResetTutorial_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_ResetTutorial_Body");}
			}

			public static string Dialog_ResetTutorialSuccess_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_ResetTutorialSuccess_Body");}
			}

			public static string Dialog_RestorePurchases_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_RestorePurchases_Body");}
			}

			public static string Dialog_RestorePurchases_ConfirmButton {
				get {return ScriptLocalization.Get ("Script/Dialog_RestorePurchases_ConfirmButton");}
			}

			public static string Dialog_RestorePurchases_Header {
				get {return ScriptLocalization.Get ("Script/Dialog_RestorePurchases_Header");}
			}

			public static string Dialog_SelectAReward_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_SelectAReward_Body");}
			}

			public static string Dialog_SelectAReward_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_SelectAReward_Title");}
			}

			public static string Dialog_SellConfirm_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_SellConfirm_Body");}
			}

			public static string Dialog_SellConfirm_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_SellConfirm_Title");}
			}

			public static string Dialog_SendFeedback_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_SendFeedback_Body");}
			}

			public static string Dialog_SendFeedback_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_SendFeedback_Title");}
			}

			public static string Dialog_SpeedUpConstruction_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_SpeedUpConstruction_Body");}
			}

			public static string Dialog_SpeedUpConstruction_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_SpeedUpConstruction_Title");}
			}

			public static string Dialog_TrashConfirm_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_TrashConfirm_Body");}
			}

			public static string Dialog_TrashConfirm_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_TrashConfirm_Title");}
			}

			public static string Dialog_Update_NewVersion_AppleStore {
				get {return ScriptLocalization.Get ("Script/Dialog_Update_NewVersion_AppleStore");}
			}

			public static string Dialog_Update_NewVersion_Button {
				get {return ScriptLocalization.Get ("Script/Dialog_Update_NewVersion_Button");}
			}

			public static string Dialog_Update_NewVersion_GoogleStore {
				get {return ScriptLocalization.Get ("Script/Dialog_Update_NewVersion_GoogleStore");}
			}

			public static string Dialog_Update_NewVersion_Text {
				get {return ScriptLocalization.Get ("Script/Dialog_Update_NewVersion_Text");}
			}

			public static string Dialog_Update_NewVersion_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_Update_NewVersion_Title");}
			}

			public static string Dialog_WakeAll_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_WakeAll_Body");}
			}

			public static string Dialog_WakeAll_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_WakeAll_Title");}
			}

			public static string Dialog_WatchAdConfirm_Body {
				get {return ScriptLocalization.Get ("Script/Dialog_WatchAdConfirm_Body");}
			}

			public static string Dialog_WatchAdConfirm_Title {
				get {return ScriptLocalization.Get ("Script/Dialog_WatchAdConfirm_Title");}
			}

			public static string DialogCannotSellLast_Body {
				get {return ScriptLocalization.Get ("Script/DialogCannotSellLast_Body");}
			}

			public static string DialogCannotSellLast_Title {
				get {return ScriptLocalization.Get ("Script/DialogCannotSellLast_Title");}
			}

			public static string Discovery_YouDiscovered {
				get {return ScriptLocalization.Get ("Script/Discovery_YouDiscovered");}
			}

			public static string DoubleDialog_Header {
				get {return ScriptLocalization.Get ("Script/DoubleDialog_Header");}
			}

			public static string DoubleDialog_SubHeader {
				get {return ScriptLocalization.Get ("Script/DoubleDialog_SubHeader");}
			}

			public static string DoubleDialog_Warning {
				get {return ScriptLocalization.Get ("Script/DoubleDialog_Warning");}
			}

			public static string Dragon_ActionsLeft_Counted {
				get {return ScriptLocalization.Get ("Script/Dragon_ActionsLeft_Counted");}
			}

			public static string Dragon_ActionsLeft_Unlimited {
				get {return ScriptLocalization.Get ("Script/Dragon_ActionsLeft_Unlimited");}
			}

			public static string Dragon_CannotPutDownObject {
				get {return ScriptLocalization.Get ("Script/Dragon_CannotPutDownObject");}
			}

			public static string Dragon_IsBusy {
				get {return ScriptLocalization.Get ("Script/Dragon_IsBusy");}
			}

			public static string DragonPower {
				get {return ScriptLocalization.Get ("Script/DragonPower");}
			}

			public static string Easter_Event_Gacha_Reward_Item {
				get {return ScriptLocalization.Get ("Script/Easter_Event_Gacha_Reward_Item");}
			}

			public static string Easter_Event_Name {
				get {return ScriptLocalization.Get ("Script/Easter_Event_Name");}
			}

			public static string Egg {
				get {return ScriptLocalization.Get ("Script/Egg");}
			}

			public static string Eggs {
				get {return ScriptLocalization.Get ("Script/Eggs");}
			}

			public static string Event_Camp_Side_Button_Before {
				get {return ScriptLocalization.Get ("Script/Event_Camp_Side_Button_Before");}
			}

			public static string Event_Camp_Side_Button_During {
				get {return ScriptLocalization.Get ("Script/Event_Camp_Side_Button_During");}
			}

			public static string Event_Camp_Side_Button_Offline {
				get {return ScriptLocalization.Get ("Script/Event_Camp_Side_Button_Offline");}
			}

			public static string Event_Confirmation_Popup_Desc {
				get {return ScriptLocalization.Get ("Script/Event_Confirmation_Popup_Desc");}
			}

			public static string Event_Event_Over_Popup_Desc {
				get {return ScriptLocalization.Get ("Script/Event_Event_Over_Popup_Desc");}
			}

			public static string Event_First_Entry_Desc {
				get {return ScriptLocalization.Get ("Script/Event_First_Entry_Desc");}
			}

			public static string Event_Gacha_Big_Title {
				get {return ScriptLocalization.Get ("Script/Event_Gacha_Big_Title");}
			}

			public static string Event_Gacha_Big_Vault_Desc {
				get {return ScriptLocalization.Get ("Script/Event_Gacha_Big_Vault_Desc");}
			}

			public static string Event_Gacha_Free_In {
				get {return ScriptLocalization.Get ("Script/Event_Gacha_Free_In");}
			}

			public static string Event_Gacha_Free_Label {
				get {return ScriptLocalization.Get ("Script/Event_Gacha_Free_Label");}
			}

			public static string Event_Gacha_Medium_Title {
				get {return ScriptLocalization.Get ("Script/Event_Gacha_Medium_Title");}
			}

			public static string Event_Gacha_Medium_Vault_Desc {
				get {return ScriptLocalization.Get ("Script/Event_Gacha_Medium_Vault_Desc");}
			}

			public static string Event_Gacha_Small_Title {
				get {return ScriptLocalization.Get ("Script/Event_Gacha_Small_Title");}
			}

			public static string Event_Gacha_Small_Vault_Desc {
				get {return ScriptLocalization.Get ("Script/Event_Gacha_Small_Vault_Desc");}
			}

			public static string Event_Offline_Popup_Desc {
				get {return ScriptLocalization.Get ("Script/Event_Offline_Popup_Desc");}
			}

			public static string Event_Pre_Event_Popup_Desc {
				get {return ScriptLocalization.Get ("Script/Event_Pre_Event_Popup_Desc");}
			}

			public static string Event_Reward_Description {
				get {return ScriptLocalization.Get ("Script/Event_Reward_Description");}
			}

			public static string Event_Reward_Title {
				get {return ScriptLocalization.Get ("Script/Event_Reward_Title");}
			}

			public static string Event_Time_Limited_Offer_Title {
				get {return ScriptLocalization.Get ("Script/Event_Time_Limited_Offer_Title");}
			}

			public static string Event_Title {
				get {return ScriptLocalization.Get ("Script/Event_Title");}
			}

			public static string Expired {
				get {return ScriptLocalization.Get ("Script/Expired");}
			}

			public static string February_Event_Gacha_Reward_Item {
				get {return ScriptLocalization.Get ("Script/February_Event_Gacha_Reward_Item");}
			}

			public static string February_Event_Name {
				get {return ScriptLocalization.Get ("Script/February_Event_Name");}
			}

			public static string Flag_UseBoost {
				get {return ScriptLocalization.Get ("Script/Flag_UseBoost");}
			}

			public static string FloatingText_BuildSite {
				get {return ScriptLocalization.Get ("Script/FloatingText_BuildSite");}
			}

			public static string Fog_TapToClear {
				get {return ScriptLocalization.Get ("Script/Fog_TapToClear");}
			}

			public static string FreeExclamation {
				get {return ScriptLocalization.Get ("Script/FreeExclamation");}
			}

			public static string Friend_Email_Body {
				get {return ScriptLocalization.Get ("Script/Friend_Email_Body");}
			}

			public static string Friend_List_Refresh {
				get {return ScriptLocalization.Get ("Script/Friend_List_Refresh");}
			}

			public static string Friend_Player_Tag {
				get {return ScriptLocalization.Get ("Script/Friend_Player_Tag");}
			}

			public static string Friend_Social_Dragon_Obtained {
				get {return ScriptLocalization.Get ("Script/Friend_Social_Dragon_Obtained");}
			}

			public static string GameLevel_Plural {
				get {return ScriptLocalization.Get ("Script/GameLevel_Plural");}
			}

			public static string GameLevel_Singular {
				get {return ScriptLocalization.Get ("Script/GameLevel_Singular");}
			}

			public static string Get_Your_Reward {
				get {return ScriptLocalization.Get ("Script/Get_Your_Reward");}
			}

			public static string GetTime_GetMoreBody {
				get {return ScriptLocalization.Get ("Script/GetTime_GetMoreBody");}
			}

			public static string GetTime_HowMuch {
				get {return ScriptLocalization.Get ("Script/GetTime_HowMuch");}
			}

			public static string GetTime_HowMuch_JustMinute {
				get {return ScriptLocalization.Get ("Script/GetTime_HowMuch_JustMinute");}
			}

			public static string GetTime_HowMuch_JustMinutes {
				get {return ScriptLocalization.Get ("Script/GetTime_HowMuch_JustMinutes");}
			}

			public static string GetTime_HowMuch_MinutesSeconds {
				get {return ScriptLocalization.Get ("Script/GetTime_HowMuch_MinutesSeconds");}
			}

			public static string Goal_ActionTitle {
				get {return ScriptLocalization.Get ("Script/Goal_ActionTitle");}
			}

			public static string Goal_CreationTitle {
				get {return ScriptLocalization.Get ("Script/Goal_CreationTitle");}
			}

			public static string Goal_DoesNotWork {
				get {return ScriptLocalization.Get ("Script/Goal_DoesNotWork");}
			}

			public static string Goal_FlourishTitle {
				get {return ScriptLocalization.Get ("Script/Goal_FlourishTitle");}
			}

			public static string Goal_QuestTitle {
				get {return ScriptLocalization.Get ("Script/Goal_QuestTitle");}
			}

			public static string Golden_Chest {
				get {return ScriptLocalization.Get ("Script/Golden_Chest");}
			}

			public static string Halloween_Event_Gacha_Title {
				get {return ScriptLocalization.Get ("Script/Halloween_Event_Gacha_Title");}
			}

			public static string Halloween_Event_Name {
				get {return ScriptLocalization.Get ("Script/Halloween_Event_Name");}
			}

			public static string HealingLandLabel {
				get {return ScriptLocalization.Get ("Script/HealingLandLabel");}
			}

			public static string HeroItem {
				get {return ScriptLocalization.Get ("Script/HeroItem");}
			}

			public static string Info_BonusEnergy {
				get {return ScriptLocalization.Get ("Script/Info_BonusEnergy");}
			}

			public static string Info_NeedMoreSpace {
				get {return ScriptLocalization.Get ("Script/Info_NeedMoreSpace");}
			}

			public static string Info_NoDragonsAvailable {
				get {return ScriptLocalization.Get ("Script/Info_NoDragonsAvailable");}
			}

			public static string Info_NotEnoughSpace {
				get {return ScriptLocalization.Get ("Script/Info_NotEnoughSpace");}
			}

			public static string Info_ObjectDiscovered {
				get {return ScriptLocalization.Get ("Script/Info_ObjectDiscovered");}
			}

			public static string Info_ReturningToCamp {
				get {return ScriptLocalization.Get ("Script/Info_ReturningToCamp");}
			}

			public static string Info_TooTired {
				get {return ScriptLocalization.Get ("Script/Info_TooTired");}
			}

			public static string January_Event_Gacha_Reward_Item {
				get {return ScriptLocalization.Get ("Script/January_Event_Gacha_Reward_Item");}
			}

			public static string January_Event_Name {
				get {return ScriptLocalization.Get ("Script/January_Event_Name");}
			}

			public static string KeepOff {
				get {return ScriptLocalization.Get ("Script/KeepOff");}
			}

			public static string KeepOn {
				get {return ScriptLocalization.Get ("Script/KeepOn");}
			}

			public static string Label_Metrics {
				get {return ScriptLocalization.Get ("Script/Label_Metrics");}
			}

			public static string Label_PurchaseBonus {
				get {return ScriptLocalization.Get ("Script/Label_PurchaseBonus");}
			}

			public static string Level_Continue {
				get {return ScriptLocalization.Get ("Script/Level_Continue");}
			}

			public static string Level_InProgressLabel {
				get {return ScriptLocalization.Get ("Script/Level_InProgressLabel");}
			}

			public static string Level_MultiWinRewardGotten_Body {
				get {return ScriptLocalization.Get ("Script/Level_MultiWinRewardGotten_Body");}
			}

			public static string Level_MultiWinRewardGotten_Title {
				get {return ScriptLocalization.Get ("Script/Level_MultiWinRewardGotten_Title");}
			}

			public static string Level_OrbRewardsLable {
				get {return ScriptLocalization.Get ("Script/Level_OrbRewardsLable");}
			}

			public static string Level_Play {
				get {return ScriptLocalization.Get ("Script/Level_Play");}
			}

			public static string Level_PlayAgain {
				get {return ScriptLocalization.Get ("Script/Level_PlayAgain");}
			}

			public static string Level_Wins {
				get {return ScriptLocalization.Get ("Script/Level_Wins");}
			}

			public static string LifeLabel {
				get {return ScriptLocalization.Get ("Script/LifeLabel");}
			}

			public static string Load_EnteringCamp {
				get {return ScriptLocalization.Get ("Script/Load_EnteringCamp");}
			}

			public static string Load_EnteringLevel {
				get {return ScriptLocalization.Get ("Script/Load_EnteringLevel");}
			}

			public static string Load_FlyingToWorldMap {
				get {return ScriptLocalization.Get ("Script/Load_FlyingToWorldMap");}
			}

			public static string Login_Bonus_Current_Day {
				get {return ScriptLocalization.Get ("Script/Login_Bonus_Current_Day");}
			}

			public static string Login_Bonus_Day {
				get {return ScriptLocalization.Get ("Script/Login_Bonus_Day");}
			}

			public static string Login_Bonus_Today_Bonus {
				get {return ScriptLocalization.Get ("Script/Login_Bonus_Today_Bonus");}
			}

			public static string Login_Bonus_Tomorrow {
				get {return ScriptLocalization.Get ("Script/Login_Bonus_Tomorrow");}
			}

			public static string Mastery_Popup_Sleeping_Time_Increase {
				get {return ScriptLocalization.Get ("Script/Mastery_Popup_Sleeping_Time_Increase");}
			}

			public static string Mastery_Popup_Stamina {
				get {return ScriptLocalization.Get ("Script/Mastery_Popup_Stamina");}
			}

			public static string Mastery_Popup_Title {
				get {return ScriptLocalization.Get ("Script/Mastery_Popup_Title");}
			}

			public static string Mastery_Popup_Title_LevelUp {
				get {return ScriptLocalization.Get ("Script/Mastery_Popup_Title_LevelUp");}
			}

			public static string Mastery_StarTally_Possible {
				get {return ScriptLocalization.Get ("Script/Mastery_StarTally_Possible");}
			}

			public static string MenuItem_BonusItem {
				get {return ScriptLocalization.Get ("Script/MenuItem_BonusItem");}
			}

			public static string MenuItem_BonusItems {
				get {return ScriptLocalization.Get ("Script/MenuItem_BonusItems");}
			}

			public static string MergeN {
				get {return ScriptLocalization.Get ("Script/MergeN");}
			}

			public static string MonsterHouse_Generic {
				get {return ScriptLocalization.Get ("Script/MonsterHouse_Generic");}
			}

			public static string Moon_Event_Gacha_Item {
				get {return ScriptLocalization.Get ("Script/Moon_Event_Gacha_Item");}
			}

			public static string Moon_Event_Gacha_Reward_Item {
				get {return ScriptLocalization.Get ("Script/Moon_Event_Gacha_Reward_Item");}
			}

			public static string Moon_Event_Gacha_Title {
				get {return ScriptLocalization.Get ("Script/Moon_Event_Gacha_Title");}
			}

			public static string Moon_Event_Name {
				get {return ScriptLocalization.Get ("Script/Moon_Event_Name");}
			}

			public static string NewExclamation {
				get {return ScriptLocalization.Get ("Script/NewExclamation");}
			}

			public static string NoDragonsToSummon {
				get {return ScriptLocalization.Get ("Script/NoDragonsToSummon");}
			}

			public static string Notifications_1Day_NoPlay {
				get {return ScriptLocalization.Get ("Script/Notifications_1Day_NoPlay");}
			}

			public static string Notifications_7Days_NoPlay {
				get {return ScriptLocalization.Get ("Script/Notifications_7Days_NoPlay");}
			}

			public static string Notifications_Ask_Confirmed_Body {
				get {return ScriptLocalization.Get ("Script/Notifications_Ask_Confirmed_Body");}
			}

			public static string Notifications_Ask_Confirmed_Header {
				get {return ScriptLocalization.Get ("Script/Notifications_Ask_Confirmed_Header");}
			}

			public static string Notifications_Ask_Denied_Body {
				get {return ScriptLocalization.Get ("Script/Notifications_Ask_Denied_Body");}
			}

			public static string Notifications_Ask_Denied_Header {
				get {return ScriptLocalization.Get ("Script/Notifications_Ask_Denied_Header");}
			}

			public static string Notifications_AskPermission_Body_1 {
				get {return ScriptLocalization.Get ("Script/Notifications_AskPermission_Body_1");}
			}

			public static string Notifications_AskPermission_Body_2 {
				get {return ScriptLocalization.Get ("Script/Notifications_AskPermission_Body_2");}
			}

			public static string Notifications_AskPermission_ButtonNo {
				get {return ScriptLocalization.Get ("Script/Notifications_AskPermission_ButtonNo");}
			}

			public static string Notifications_AskPermission_ButtonYes {
				get {return ScriptLocalization.Get ("Script/Notifications_AskPermission_ButtonYes");}
			}

			public static string Notifications_AskPermission_Header {
				get {return ScriptLocalization.Get ("Script/Notifications_AskPermission_Header");}
			}

			public static string Notifications_Dragons_Awake {
				get {return ScriptLocalization.Get ("Script/Notifications_Dragons_Awake");}
			}

			public static string Notifications_Energy_Full {
				get {return ScriptLocalization.Get ("Script/Notifications_Energy_Full");}
			}

			public static string Number_0 {
				get {return ScriptLocalization.Get ("Script/Number_0");}
			}

			public static string Number_1 {
				get {return ScriptLocalization.Get ("Script/Number_1");}
			}

			public static string Number_2 {
				get {return ScriptLocalization.Get ("Script/Number_2");}
			}

			public static string Number_3 {
				get {return ScriptLocalization.Get ("Script/Number_3");}
			}

			public static string Number_4 {
				get {return ScriptLocalization.Get ("Script/Number_4");}
			}

			public static string Number_5 {
				get {return ScriptLocalization.Get ("Script/Number_5");}
			}

			public static string Number_6 {
				get {return ScriptLocalization.Get ("Script/Number_6");}
			}

			public static string Number_7 {
				get {return ScriptLocalization.Get ("Script/Number_7");}
			}

			public static string Number_8 {
				get {return ScriptLocalization.Get ("Script/Number_8");}
			}

			public static string Number_9 {
				get {return ScriptLocalization.Get ("Script/Number_9");}
			}

			public static string ObjectLevelLabel {
				get {return ScriptLocalization.Get ("Script/ObjectLevelLabel");}
			}

			public static string ObjectLevelLabel_WithNumber {
				get {return ScriptLocalization.Get ("Script/ObjectLevelLabel_WithNumber");}
			}

			public static string ObjectLevelLabel_WithNumber_Short {
				get {return ScriptLocalization.Get ("Script/ObjectLevelLabel_WithNumber_Short");}
			}

			public static string Off {
				get {return ScriptLocalization.Get ("Script/Off");}
			}

			public static string OffCaps {
				get {return ScriptLocalization.Get ("Script/OffCaps");}
			}

			public static string OffLower {
				get {return ScriptLocalization.Get ("Script/OffLower");}
			}

			public static string On {
				get {return ScriptLocalization.Get ("Script/On");}
			}

			public static string OnCaps {
				get {return ScriptLocalization.Get ("Script/OnCaps");}
			}

			public static string OnLower {
				get {return ScriptLocalization.Get ("Script/OnLower");}
			}

			public static string Paused {
				get {return ScriptLocalization.Get ("Script/Paused");}
			}

			public static string Platform_Facebook {
				get {return ScriptLocalization.Get ("Script/Platform_Facebook");}
			}

			public static string Platform_GameCenter {
				get {return ScriptLocalization.Get ("Script/Platform_GameCenter");}
			}

			public static string Premium_Spinner {
				get {return ScriptLocalization.Get ("Script/Premium_Spinner");}
			}

			public static string PremiumFog_UnlockNow {
				get {return ScriptLocalization.Get ("Script/PremiumFog_UnlockNow");}
			}

			public static string PremiumLand_Description {
				get {return ScriptLocalization.Get ("Script/PremiumLand_Description");}
			}

			public static string PremiumLand_Description_Locked {
				get {return ScriptLocalization.Get ("Script/PremiumLand_Description_Locked");}
			}

			public static string ProgressionDupe_TimerLabel {
				get {return ScriptLocalization.Get ("Script/ProgressionDupe_TimerLabel");}
			}

			public static string Rarity_Common {
				get {return ScriptLocalization.Get ("Script/Rarity_Common");}
			}

			public static string Rarity_Dragon_Label {
				get {return ScriptLocalization.Get ("Script/Rarity_Dragon_Label");}
			}

			public static string Rarity_Epic {
				get {return ScriptLocalization.Get ("Script/Rarity_Epic");}
			}

			public static string Rarity_Label {
				get {return ScriptLocalization.Get ("Script/Rarity_Label");}
			}

			public static string Rarity_Legendary {
				get {return ScriptLocalization.Get ("Script/Rarity_Legendary");}
			}

			public static string Rarity_Mythical {
				get {return ScriptLocalization.Get ("Script/Rarity_Mythical");}
			}

			public static string Rarity_Rare {
				get {return ScriptLocalization.Get ("Script/Rarity_Rare");}
			}

			public static string Rarity_Uncommon {
				get {return ScriptLocalization.Get ("Script/Rarity_Uncommon");}
			}

			public static string RetrieveCloudSave_Body {
				get {return ScriptLocalization.Get ("Script/RetrieveCloudSave_Body");}
			}

			public static string RetrieveCloudSave_ConfirmButton {
				get {return ScriptLocalization.Get ("Script/RetrieveCloudSave_ConfirmButton");}
			}

			public static string RetrieveCloudSave_Confirmed_Body {
				get {return ScriptLocalization.Get ("Script/RetrieveCloudSave_Confirmed_Body");}
			}

			public static string RetrieveCloudSave_Confirmed_Header {
				get {return ScriptLocalization.Get ("Script/RetrieveCloudSave_Confirmed_Header");}
			}

			public static string RetrieveCloudSave_Header {
				get {return ScriptLocalization.Get ("Script/RetrieveCloudSave_Header");}
			}

			public static string Rewarded_Ask_Confirm_Button {
				get {return ScriptLocalization.Get ("Script/Rewarded_Ask_Confirm_Button");}
			}

			public static string Rewarded_Chalice_Ask_Description {
				get {return ScriptLocalization.Get ("Script/Rewarded_Chalice_Ask_Description");}
			}

			public static string Rewarded_Chalice_Ask_Title {
				get {return ScriptLocalization.Get ("Script/Rewarded_Chalice_Ask_Title");}
			}

			public static string Rewarded_Chalice_Reward_Description {
				get {return ScriptLocalization.Get ("Script/Rewarded_Chalice_Reward_Description");}
			}

			public static string Rewarded_Chalice_Reward_Title {
				get {return ScriptLocalization.Get ("Script/Rewarded_Chalice_Reward_Title");}
			}

			public static string Rewarded_Dragon_Sleep_Ask_Description {
				get {return ScriptLocalization.Get ("Script/Rewarded_Dragon_Sleep_Ask_Description");}
			}

			public static string Rewarded_Dragon_Sleep_Ask_Title {
				get {return ScriptLocalization.Get ("Script/Rewarded_Dragon_Sleep_Ask_Title");}
			}

			public static string Rewarded_Woke_Up_N_Dragons {
				get {return ScriptLocalization.Get ("Script/Rewarded_Woke_Up_N_Dragons");}
			}

			public static string Rewards_Elite {
				get {return ScriptLocalization.Get ("Script/Rewards_Elite");}
			}

			public static string Rewards_Exalted {
				get {return ScriptLocalization.Get ("Script/Rewards_Exalted");}
			}

			public static string Selection_Nothing {
				get {return ScriptLocalization.Get ("Script/Selection_Nothing");}
			}

			public static string Setting_Changed {
				get {return ScriptLocalization.Get ("Script/Setting_Changed");}
			}

			public static string Setting_Data_NowOff_Part1 {
				get {return ScriptLocalization.Get ("Script/Setting_Data_NowOff_Part1");}
			}

			public static string Setting_Data_NowOff_Part2 {
				get {return ScriptLocalization.Get ("Script/Setting_Data_NowOff_Part2");}
			}

			public static string Setting_Data_NowOn_Part1 {
				get {return ScriptLocalization.Get ("Script/Setting_Data_NowOn_Part1");}
			}

			public static string Setting_Data_NowOn_Part2 {
				get {return ScriptLocalization.Get ("Script/Setting_Data_NowOn_Part2");}
			}

			public static string Setting_DataBody {
				get {return ScriptLocalization.Get ("Script/Setting_DataBody");}
			}

			public static string Setting_Facebook_Benefit {
				get {return ScriptLocalization.Get ("Script/Setting_Facebook_Benefit");}
			}

			public static string Setting_YourCurrent {
				get {return ScriptLocalization.Get ("Script/Setting_YourCurrent");}
			}

			public static string Silver_Chest {
				get {return ScriptLocalization.Get ("Script/Silver_Chest");}
			}

			public static string Sizzle_Limited {
				get {return ScriptLocalization.Get ("Script/Sizzle_Limited");}
			}

			public static string Sizzle_Special {
				get {return ScriptLocalization.Get ("Script/Sizzle_Special");}
			}

			public static string Sleeping {
				get {return ScriptLocalization.Get ("Script/Sleeping");}
			}

			public static string Sleeping_Time_CTA {
				get {return ScriptLocalization.Get ("Script/Sleeping_Time_CTA");}
			}

			public static string Sleeping_Time_CTA2 {
				get {return ScriptLocalization.Get ("Script/Sleeping_Time_CTA2");}
			}

			public static string Sleeping_Time_HomeInfo {
				get {return ScriptLocalization.Get ("Script/Sleeping_Time_HomeInfo");}
			}

			public static string Sleeping_Time_Popup_Desc1 {
				get {return ScriptLocalization.Get ("Script/Sleeping_Time_Popup_Desc1");}
			}

			public static string Sleeping_Time_Popup_Desc2 {
				get {return ScriptLocalization.Get ("Script/Sleeping_Time_Popup_Desc2");}
			}

			public static string Sleeping_Time_Popup_Desc3 {
				get {return ScriptLocalization.Get ("Script/Sleeping_Time_Popup_Desc3");}
			}

			public static string Sleeping_Time_Popup_MainTitle {
				get {return ScriptLocalization.Get ("Script/Sleeping_Time_Popup_MainTitle");}
			}

			public static string Sleeping_Time_Popup_SmallTitle1 {
				get {return ScriptLocalization.Get ("Script/Sleeping_Time_Popup_SmallTitle1");}
			}

			public static string Smart_Timed_Shop_Quantity_Left {
				get {return ScriptLocalization.Get ("Script/Smart_Timed_Shop_Quantity_Left");}
			}

			public static string StarterPack_Description {
				get {return ScriptLocalization.Get ("Script/StarterPack_Description");}
			}

			public static string StarterPack_Header2 {
				get {return ScriptLocalization.Get ("Script/StarterPack_Header2");}
			}

			public static string StarterPack_TimeLeft {
				get {return ScriptLocalization.Get ("Script/StarterPack_TimeLeft");}
			}

			public static string StarterPack_Title {
				get {return ScriptLocalization.Get ("Script/StarterPack_Title");}
			}

			public static string StoneStorage {
				get {return ScriptLocalization.Get ("Script/StoneStorage");}
			}

			public static string Storage_CoinsFull {
				get {return ScriptLocalization.Get ("Script/Storage_CoinsFull");}
			}

			public static string Storage_StoneFull {
				get {return ScriptLocalization.Get ("Script/Storage_StoneFull");}
			}

			public static string Stuck_Header {
				get {return ScriptLocalization.Get ("Script/Stuck_Header");}
			}

			public static string Stuck_SubHeader {
				get {return ScriptLocalization.Get ("Script/Stuck_SubHeader");}
			}

			public static string SuccessExclamation {
				get {return ScriptLocalization.Get ("Script/SuccessExclamation");}
			}

			public static string SummonedFromCamp {
				get {return ScriptLocalization.Get ("Script/SummonedFromCamp");}
			}

			public static string TapToSetName {
				get {return ScriptLocalization.Get ("Script/TapToSetName");}
			}

			public static string TapToUnlock {
				get {return ScriptLocalization.Get ("Script/TapToUnlock");}
			}

			public static string Thanksgiving_End_of_Event_Offer_Disclaimer1 {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_End_of_Event_Offer_Disclaimer1");}
			}

			public static string Thanksgiving_End_of_Event_Offer_Disclaimer2 {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_End_of_Event_Offer_Disclaimer2");}
			}

			public static string Thanksgiving_End_of_Event_Offer1 {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_End_of_Event_Offer1");}
			}

			public static string Thanksgiving_End_of_Event_Offer2_Collect {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_End_of_Event_Offer2_Collect");}
			}

			public static string Thanksgiving_End_of_Event_Offer2_Confirm_Exit {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_End_of_Event_Offer2_Confirm_Exit");}
			}

			public static string Thanksgiving_End_of_Event_Offer2_CTA {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_End_of_Event_Offer2_CTA");}
			}

			public static string Thanksgiving_End_of_Event_Offer2_Desc {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_End_of_Event_Offer2_Desc");}
			}

			public static string Thanksgiving_End_of_Event_Offer2_Disclaimer {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_End_of_Event_Offer2_Disclaimer");}
			}

			public static string Thanksgiving_End_of_Event_Offer2_Special_Offer {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_End_of_Event_Offer2_Special_Offer");}
			}

			public static string Thanksgiving_End_of_Event_Offer2_Title {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_End_of_Event_Offer2_Title");}
			}

			public static string Thanksgiving_End_of_Event_Offer2_Unlucky {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_End_of_Event_Offer2_Unlucky");}
			}

			public static string Thanksgiving_End_of_Event_Title {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_End_of_Event_Title");}
			}

			public static string Thanksgiving_Event_Gacha_Reward_Item {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_Event_Gacha_Reward_Item");}
			}

			public static string Thanksgiving_Event_Gacha_Title {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_Event_Gacha_Title");}
			}

			public static string Thanksgiving_Event_Name {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_Event_Name");}
			}

			public static string Thanksgiving_Event_Notification1 {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_Event_Notification1");}
			}

			public static string Thanksgiving_Event_Notification2 {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_Event_Notification2");}
			}

			public static string Thanksgiving_Event_Notification3 {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_Event_Notification3");}
			}

			public static string Thanksgiving_Event_Notification4 {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_Event_Notification4");}
			}

			public static string Thanksgiving_Event_Pre_Event_Popup_Desc {
				get {return ScriptLocalization.Get ("Script/Thanksgiving_Event_Pre_Event_Popup_Desc");}
			}

			public static string Time_Limit {
				get {return ScriptLocalization.Get ("Script/Time Limit");}
			}

			public static string Time_Abbreviation_Hours {
				get {return ScriptLocalization.Get ("Script/Time_Abbreviation_Hours");}
			}

			public static string Time_Abbreviation_Minutes {
				get {return ScriptLocalization.Get ("Script/Time_Abbreviation_Minutes");}
			}

			public static string Time_Abbreviation_Seconds {
				get {return ScriptLocalization.Get ("Script/Time_Abbreviation_Seconds");}
			}

			public static string Time_Day {
				get {return ScriptLocalization.Get ("Script/Time_Day");}
			}

			public static string Time_Day_Plural {
				get {return ScriptLocalization.Get ("Script/Time_Day_Plural");}
			}

			public static string Time_Hour {
				get {return ScriptLocalization.Get ("Script/Time_Hour");}
			}

			public static string Time_Hour_Plural {
				get {return ScriptLocalization.Get ("Script/Time_Hour_Plural");}
			}

			public static string Time_Hour_Unit {
				get {return ScriptLocalization.Get ("Script/Time_Hour_Unit");}
			}

			public static string Time_Minute {
				get {return ScriptLocalization.Get ("Script/Time_Minute");}
			}

			public static string Time_Minute_Plural {
				get {return ScriptLocalization.Get ("Script/Time_Minute_Plural");}
			}

			public static string Time_Minute_Unit {
				get {return ScriptLocalization.Get ("Script/Time_Minute_Unit");}
			}

			public static string Time_Second {
				get {return ScriptLocalization.Get ("Script/Time_Second");}
			}

			public static string Time_Second_Plural {
				get {return ScriptLocalization.Get ("Script/Time_Second_Plural");}
			}

			public static string Time_Second_Unit {
				get {return ScriptLocalization.Get ("Script/Time_Second_Unit");}
			}

			public static string TimeIsUp {
				get {return ScriptLocalization.Get ("Script/TimeIsUp");}
			}

			public static string TotalDragonPower {
				get {return ScriptLocalization.Get ("Script/TotalDragonPower");}
			}

			public static string ToUnlockCamp {
				get {return ScriptLocalization.Get ("Script/ToUnlockCamp");}
			}

			public static string TurnOff {
				get {return ScriptLocalization.Get ("Script/TurnOff");}
			}

			public static string TurnOn {
				get {return ScriptLocalization.Get ("Script/TurnOn");}
			}

			public static string Twitter_Dialog_Body {
				get {return ScriptLocalization.Get ("Script/Twitter_Dialog_Body");}
			}

			public static string Twitter_Dialog_Button {
				get {return ScriptLocalization.Get ("Script/Twitter_Dialog_Button");}
			}

			public static string UnlockAsk {
				get {return ScriptLocalization.Get ("Script/UnlockAsk");}
			}

			public static string UpdateNotes_Header {
				get {return ScriptLocalization.Get ("Script/UpdateNotes_Header");}
			}

			public static string Victory {
				get {return ScriptLocalization.Get ("Script/Victory");}
			}

			public static string Victory_Chest_Misc_1 {
				get {return ScriptLocalization.Get ("Script/Victory_Chest_Misc_1");}
			}

			public static string Victory_Chest_Misc_2 {
				get {return ScriptLocalization.Get ("Script/Victory_Chest_Misc_2");}
			}

			public static string Victory_Chest_Misc_3 {
				get {return ScriptLocalization.Get ("Script/Victory_Chest_Misc_3");}
			}

			public static string Victory_Chest_Misc_4 {
				get {return ScriptLocalization.Get ("Script/Victory_Chest_Misc_4");}
			}

			public static string Victory_Chest_Misc_5 {
				get {return ScriptLocalization.Get ("Script/Victory_Chest_Misc_5");}
			}

			public static string Victory_Chest_New {
				get {return ScriptLocalization.Get ("Script/Victory_Chest_New");}
			}

			public static string Victory_Chest_Ready_ {
				get {return ScriptLocalization.Get ("Script/Victory_Chest_Ready!");}
			}

			public static string YouGot {
				get {return ScriptLocalization.Get ("Script/YouGot");}
			}

			public static string YouWon {
				get {return ScriptLocalization.Get ("Script/YouWon");}
			}
		}
	}
}
