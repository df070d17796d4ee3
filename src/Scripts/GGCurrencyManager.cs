/*
 * Keeps game-specific currencies in a static dictionary keyed by GGCurrencyId. OnLoad or
 * SetNewGameData must run before any get or adjust call, because those calls throw for a currency
 * that has not been set. SetCurrency creates an entry on first use and overwrites the value after
 * that. TryAdjustCurrency is the bounded way to change a balance, while AdjustCurrency applies the
 * change with no checks.
 */
using UnityEngine;
using System.Collections.Generic;


namespace BrataRen.MergeDragons
{
    /// <summary>
    /// This is a class to handle all the GG specific currencies. All the currencies are stored
    ///    in a dictionary.
    /// </summary>
    public static class GGCurrencyManager
    {
        public enum GGCurrencyId
        {
            EventCurrency
        }

        private static Dictionary<GGCurrencyId, GGCurrency> currencies = new Dictionary<GGCurrencyId, GGCurrency>();

        public static void OnLoad(SaveData_PlayerData data)
        {
            SetCurrency(GGCurrencyManager.GGCurrencyId.EventCurrency, data.eventCurrencyValue);
        }

        public static void OnSave(SaveData_PlayerData data)
        {
            data.eventCurrencyValue = GetCurrencyValue(GGCurrencyId.EventCurrency);
        }

        public static void SetNewGameData()
        {
            SetCurrency(GGCurrencyId.EventCurrency, 0);
        }

        /// <summary>
        /// A new entry gets the constructor's default MaxValue of -1, which means no upper cap.
        /// </summary>
        public static void SetCurrency(GGCurrencyId currencyId, int value)
        {
            if (!currencies.ContainsKey(currencyId))
            {
                currencies.Add(currencyId, new GGCurrency(value));
            }
            else
            {
                currencies[currencyId].Value = value;
            }
        }

        public static int GetCurrencyValue(GGCurrencyId currencyId)
        {
            if (!currencies.ContainsKey(currencyId))
            {
                throw new System.Exception(string.Format("Currency {0} not set", currencyId));
            }

            return currencies[currencyId].Value;
        }

        /// <summary>
        /// Applies the delta without checking bounds, so the balance may go negative or above
        /// MaxValue.
        /// </summary>
        public static void AdjustCurrency(GGCurrencyId currencyId, int valueDelta)
        {
            if (!currencies.ContainsKey(currencyId))
            {
                throw new System.Exception(string.Format("Currency {0} not set", currencyId));
            }

            currencies[currencyId].Value += valueDelta;
        }

        /// <summary>
        /// Rejects any change that would go below zero, or above MaxValue when MaxValue is
        /// positive. The balance is left unchanged in that case. With a value of 90 and MaxValue
        /// 100, a delta of +20 gives 110 and returns false. With a value of 10 and no cap, a delta
        /// of -15 gives -5 and also returns false.
        /// </summary>
        public static bool TryAdjustCurrency(GGCurrencyId currencyId, int valueDelta)
        {
            if (!currencies.ContainsKey(currencyId))
            {
                throw new System.Exception(string.Format("Currency {0} not set", currencyId));
            }

            int newValue = currencies[currencyId].Value + valueDelta;
            if (newValue < 0 || (currencies[currencyId].MaxValue > 0 && newValue > currencies[currencyId].MaxValue))
            {
                return false;
            }

            currencies[currencyId].Value += valueDelta;
            return true;
        }
    }

    /// <summary>
    /// Data of individual currency.
    /// </summary>
    public class GGCurrency
    {
        public int Value;
        /// <summary>
        /// Zero or less means uncapped. Only TryAdjustCurrency reads this field.
        /// </summary>
        public int MaxValue;

        public GGCurrency(int value, int maxValue = -1)
        {
            Value = value;
            MaxValue = maxValue;
        }
    }
}
