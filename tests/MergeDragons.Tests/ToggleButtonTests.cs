using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	public class ToggleButtonTests : PlayerLoopFixture
	{
		readonly ToggleButton m_toggle;
		readonly UIButton m_button;

		public ToggleButtonTests()
		{
			LanguageManager.Initialize();
			GameObject go = new GameObject("Sound Toggle");
			m_button = go.AddComponent<UIButton>();
			m_toggle = go.AddComponent<ToggleButton>();
			m_toggle.m_buttonSpriteOn = new GameObject("On");
			m_toggle.m_buttonSpriteOff = new GameObject("Off");
			m_toggle.m_text = new GameObject("Label").AddComponent<UILabel>();
			m_toggle.OnText = "Script/TurnOff";
			m_toggle.OffText = "Script/TurnOn";
			m_button.onClick.Add(new EventDelegate(m_toggle, "Event_ToggledByUIButton"));
		}

		[Fact]
		public void TapTurnsItOverAndTheNextCallbackSeesTheNewState()
		{
			bool? seen = null;
			EventDelegate.Add(m_button.onClick, () => seen = m_toggle.isOn);
			PlayerLoop.Step();

			m_button.gameObject.SendMessage("OnClick");

			Assert.True(m_toggle.isOn);
			Assert.Equal(true, seen);
			Assert.True(m_toggle.m_buttonSpriteOn.activeSelf);
			Assert.False(m_toggle.m_buttonSpriteOff.activeSelf);
			Assert.Equal("Turn Off", m_toggle.m_text.text);

			m_button.gameObject.SendMessage("OnClick");

			Assert.False(m_toggle.isOn);
			Assert.Equal(false, seen);
			Assert.Equal("Turn On", m_toggle.m_text.text);
		}

		[Fact]
		public void DisabledButtonOrToggleThatIgnoresPressesStaysAsItIs()
		{
			m_toggle.Turn(false);
			m_button.isEnabled = false;
			m_button.gameObject.SendMessage("OnClick");
			Assert.False(m_toggle.isOn);

			m_button.isEnabled = true;
			m_toggle.ToggleOnPress = false;
			m_button.gameObject.SendMessage("OnClick");
			Assert.False(m_toggle.isOn);
		}

		[Fact]
		public void TextFollowsTheChosenLanguageWithTheEllipsisAfterIt()
		{
			LanguageManager.PlayerSelectedNewLanguage("Russian");
			m_toggle.ShowElipsisAfterText = true;

			m_toggle.TurnOn();

			Assert.Equal("Выключить...", m_toggle.m_text.text);
		}
	}
}
