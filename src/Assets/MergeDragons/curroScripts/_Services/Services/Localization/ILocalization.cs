using System;

namespace BrataRen.Framework.Services.Localization
{
/// <summary>
/// Interface for localization provider
/// </summary>
	public interface ILocalization<TLanguageType> : IProvider, IService
	{
		/// <summary>
		/// Occurs when the active language/script is changed.
		/// </summary>
		event EventHandler OnLanguageChange;

		/// <summary>
		/// Gets the currently selected language/script.
		/// </summary>
		/// <value>The active language.</value>
		TLanguageType activeLanguage { get; }

		/// <summary>
		/// Gets the available languages.
		/// </summary>
		/// <value>The available languages.</value>
		TLanguageType[] availableLanguages { get; }


		/// <summary>
		/// Gets the string by given key.
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="key">Key.</param>
		string GetString(Enum key);

		/// <summary>
		/// Gets the string by given key or defaultString if key not found.
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="key">Key.</param>
		/// <param name="defaultString">Default string.</param>
		string GetString(Enum key, string defaultString);


		/// <summary>
		/// Changes the language.
		/// </summary>
		/// <param name="language">Language.</param>
		void ChangeLanguage(TLanguageType language);
	}
}
