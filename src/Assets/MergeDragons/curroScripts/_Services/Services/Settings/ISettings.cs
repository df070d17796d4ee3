/*
 * Typed settings store keyed by TSettingsType that depends on a persistency service; values go in
 * as object and come out through enum, int or bool getters, with per-key listeners.
 */
using System;
using BrataRen.Framework.Services.Database;

namespace BrataRen.Framework.Services.Settings
{
	public interface ISettings<TSettingsType> : 
        IHasOPDependency<IPersistencyService>, 
        IProvider, 
        IService
	{
        void AddSettingsListener(TSettingsType type, Action listener);
		void RemoveSettingsListener(TSettingsType type, Action listener);
	    void SetSetting(TSettingsType  type, object value);
		T GetSettingEnum<T>(TSettingsType  type);
		int GetSettingInt(TSettingsType type);
		bool GetSettingBool(TSettingsType type);
	}
}
