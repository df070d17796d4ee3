using BrataRen.Framework.Context;
using BrataRen.MergeDragons;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>The dragon sleeping data as the load script reads it, asked for by the A/B test's variant the way the camps ask.</summary>
	public class SleepingTimeDataTests : GameDataFixture
	{
		readonly object m_variantBefore = Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__DRAGON_SLEEPING_VARIANT);

		public SleepingTimeDataTests()
		{
			WriteSheet("_Data_Sleeping Time",
				new[] { "Stars", "Sleep Mins Low", "Sleep Mins Mid", "Sleep Mins High", "Work Very Low", "Work Low", "Work Mid", "Work High" },
				new[] { "d:0", "d:1.5", "d:2", "d:3", "d:5", "d:6", "d:7", "d:8" },
				new[] { "e:1", "d:A note row", "e:6" },
				new[] { "d:5", "d:10", "d:20", "d:30", "d:15", "d:16", "d:17", "d:18" },
				new[] { "d:12", "d:40", "d:50", "d:60", "d:25", "d:26", "d:27", "d:28" });
			WriteSheet("_Data_Sleeping Skip Cost",
				new[] { "Dragon Power", "Gems Very Low", "Gems Low", "Gems Mid", "Gems High" },
				new[] { "d:0", "d:1", "d:2", "d:3", "d:4" },
				new[] { "d:100", "d:10", "d:20", "d:30", "d:40" });
			SleepingTimeData.LoadData();
		}

		public override void Dispose()
		{
			Context.GetInstance().PutData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__DRAGON_SLEEPING_VARIANT, m_variantBefore);
			base.Dispose();
		}

		[Fact]
		public void DragonsSleepWorkAndWakeForGemsAsTheirVariantAndStarsSay()
		{
			Context.GetInstance().PutData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__DRAGON_SLEEPING_VARIANT, 8);	// mid sleep, mid work

			Assert.Equal(20 * 60, SleepingTimeData.GetSleepingTimeAtStarCount(11, MergeDragonsAppConfig.GetSleepingTimeVariant()));
			Assert.Equal(17, SleepingTimeData.GetBaseWorkCapacityAtStarCount(11, MergeDragonsAppConfig.GetWorkCapacityVariant()));
			Assert.Equal(3, SleepingTimeData.GetGemSkipCost(99, MergeDragonsAppConfig.GetWorkCapacityVariant()));
			Assert.Equal(30, SleepingTimeData.GetGemSkipCost(100, MergeDragonsAppConfig.GetWorkCapacityVariant()));

			Context.GetInstance().PutData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__DRAGON_SLEEPING_VARIANT, 1);	// low sleep, very low work
			Assert.Equal(90, SleepingTimeData.GetSleepingTimeAtStarCount(4, MergeDragonsAppConfig.GetSleepingTimeVariant()));
			Assert.Equal(25, SleepingTimeData.GetBaseWorkCapacityAtStarCount(500, MergeDragonsAppConfig.GetWorkCapacityVariant()));
		}

		[Fact]
		public void MasteryLevelsSpanTheStarsBetweenTheirRows()
		{
			int level, into, span;

			SleepingTimeData.GetMasteryLevelDataFromStarCount(4, out level, out into, out span);
			Assert.Equal((0, 4, 5), (level, into, span));

			SleepingTimeData.GetMasteryLevelDataFromStarCount(5, out level, out into, out span);
			Assert.Equal((1, 0, 7), (level, into, span));

			SleepingTimeData.GetMasteryLevelDataFromStarCount(20, out level, out into, out span);	// the top level spans what was earned in it
			Assert.Equal((2, 8, 8), (level, into, span));

			Assert.Equal(28, SleepingTimeData.GetBaseWorkCapacityAtMasteryLevel(7, SleepingTimeData.WorkCapacityVariant.High));
		}
	}
}
