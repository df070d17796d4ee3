/*
 * Copies A/B test variant values from the registered test into persistent storage and into the
 * shared "mdsettingsctx" context, and on later runs reloads those stored values into the same
 * context. Both static methods use one set of "sttg/..." storage keys, and they must stay in step:
 * a variant key handled only by the write path reaches the context once but is not restored by the
 * read path. Values go to the database and the context together, so the running session sees them
 * at once. Chalice data goes through ChaliceTestManager instead of direct database calls.
 */
using System;
using System.Collections.Generic;

using BrataRen.Framework.Context;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Services.Database;

namespace BrataRen.MergeDragons
{
    public static class GGABTestUtils
    {
        /// <summary>
        /// Shared by both methods to log when each pass starts and finishes.
        /// </summary>
        private static LogWriter logger = GGLogger.GetLogWriter(typeof(GGABTestUtils), false);

        /// <summary>
        /// It stores the servers' ABTest config which have been set per instance i.e user
        /// </summary>
        public static void PersistAndLoadToContextABTestConfigOnRegisterSuccess()
        {
            GGABTestUtils.logger.Info("Persisting ABTest configuration on Register success and loading it to Context.");

            // One database handle serves every write in the loop below.
            IPersistencyService db = GGServices.GetDB();

            // With no registered test nothing is written to the database or the context, but the
            // completion message below is still logged.
            if (GGServices.GetABTestService().GetRegisteredTest() != null)
            {
                // The test's variant data is a key-to-object map, and each value is turned into a
                // bool or int with ToString() below.
                Dictionary<string, object> variantData = GGServices.GetABTestService().GetRegisteredTest().VariandDataAsDict;

                // A null or empty map skips the loop, so values stored by earlier runs stay
                // unchanged.
                if (variantData != null && variantData.Count > 0)
                {
                    foreach (var item in variantData)
                    {
                        // Null or empty keys are skipped, and keys that match no branch below are
                        // ignored without logging.
                        if (!String.IsNullOrEmpty(item.Key))
                        {
                            // 1. starter pack enabled test key
                            if ("sp_enabled".Equals(item.Key))
                            {
                                // Boolean.Parse accepts only "true" or "false", in any case and
                                // with surrounding whitespace. For example "True" gives true and
                                // "1" throws FormatException. A throw ends the loop, so keys
                                // already handled stay written and later keys are not processed. A
                                // null value throws on ToString().
                                db.SetBool("sttg/starterpackenabled", Boolean.Parse(item.Value.ToString()), true);
                                // The context gets the same parsed value that was just stored, so
                                // current readers need not wait for
                                // ReadPersistedABTestConfigToContext.
                                Context.GetInstance().PutData("mdsettingsctx", "sttg/starterpackenabled", Boolean.Parse(item.Value.ToString()), true);
                            }

                            // 2. premium land enabled test key
                            else if ("pl_enabled".Equals(item.Key))
                            {
                                db.SetBool("sttg/premiumlandenabled", Boolean.Parse(item.Value.ToString()), true);
                                Context.GetInstance().PutData("mdsettingsctx", "sttg/premiumlandenabled", Boolean.Parse(item.Value.ToString()), true);
                            }
                            // 3. local notifications enabled test
                            else if ("ln_enabled".Equals(item.Key))
                            {
                                db.SetBool("sttg/localnotifenabled", Boolean.Parse(item.Value.ToString()), true);
                                Context.GetInstance().PutData("mdsettingsctx", "sttg/localnotifenabled", Boolean.Parse(item.Value.ToString()), true);
                            }
                            // 4. rewarded videos enabled test
                            else if ("rv_enabled".Equals(item.Key))
                            {
                                db.SetBool("sttg/rewardedenabled", Boolean.Parse(item.Value.ToString()), true);
                                Context.GetInstance().PutData("mdsettingsctx", "sttg/rewardedenabled", Boolean.Parse(item.Value.ToString()), true);
                            }
                            // 5. chalice enabled test + chalice data params from json
                            else if ("chalice_data".Equals(item.Key))
                            {
                                // The raw value is passed to ChaliceTestManager without
                                // ToString(). The context then gets whatever GetChaliceData
                                // returns, not the raw value.
                                ChaliceTestManager.SetChaliceData(item.Value);
                                Context.GetInstance().PutData("mdsettingsctx", "sttg/chalicedata", ChaliceTestManager.GetChaliceData(), true);
                            }
                            // 6. alarm bonus enabled test key
                            else if ("abonus_enabled".Equals(item.Key))
                            {
                                db.SetBool("sttg/alarmbonusenabled", Boolean.Parse(item.Value.ToString()), true);
                                Context.GetInstance().PutData("mdsettingsctx", "sttg/alarmbonusenabled", Boolean.Parse(item.Value.ToString()), true);
                            }
                            // 7. retention chests enabled test key
                            else if ("retention_chests_enabled".Equals(item.Key))
                            {
                                db.SetBool("sttg/retentionchestsenabled", Boolean.Parse(item.Value.ToString()), true);
                                Context.GetInstance().PutData("mdsettingsctx", "sttg/retentionchestsenabled", Boolean.Parse(item.Value.ToString()), true);
                            }
                            // 8. daily quest enabled test key
                            else if ("dq_enabled".Equals(item.Key))
                            {
                                db.SetBool("sttg/questenabled", Boolean.Parse(item.Value.ToString()), true);
                                Context.GetInstance().PutData("mdsettingsctx", "sttg/questenabled", Boolean.Parse(item.Value.ToString()), true);
                            }
                            // 9. timed chest bundles enabled test key
                            else if ("timed_bundle_chests_enabled".Equals(item.Key))
                            {
                                db.SetBool("sttg/timedchestbundlesenabled", Boolean.Parse(item.Value.ToString()), true);
                                Context.GetInstance().PutData("mdsettingsctx", "sttg/timedchestbundlesenabled", Boolean.Parse(item.Value.ToString()), true);
                            }
                            // 10. Premium timed chest bundles state test key
                            else if ("premium_timed_bundle_chests_state".Equals(item.Key))
                            {
                                // Int32.Parse needs a plain integer string. For example "2" gives
                                // 2, while "2.0" or an empty string throws and stops the loop like
                                // the Boolean.Parse branches.
                                db.SetInt("sttg/premiumtimedbundlecheststate", Int32.Parse(item.Value.ToString()), true);
                                Context.GetInstance().PutData("mdsettingsctx", "sttg/premiumtimedbundlecheststate", Int32.Parse(item.Value.ToString()), true);
                            }
                            // 11. challenge levels enabled
                            else if ("challenge_levels_enabled".Equals(item.Key))
                            {
                                db.SetBool("sttg/challengelevelsenabled", Boolean.Parse(item.Value.ToString()), true);
                                Context.GetInstance().PutData("mdsettingsctx", "sttg/challengelevelsenabled", Boolean.Parse(item.Value.ToString()), true);
                            }
                            // 12. premium land 2 state test key
                            else if ("premium_land_2_state".Equals(item.Key))
                            {
                                db.SetInt("sttg/premiumland2state", Int32.Parse(item.Value.ToString()), true);
                                Context.GetInstance().PutData("mdsettingsctx", "sttg/premiumland2state", Int32.Parse(item.Value.ToString()), true);
                            }
                            // 13. premium shop 2 state test key
                            else if ("premium_shop_2_state".Equals(item.Key))
                            {
                                db.SetInt("sttg/premiumshop2state", Int32.Parse(item.Value.ToString()), true);
                                Context.GetInstance().PutData("mdsettingsctx", "sttg/premiumshop2state", Int32.Parse(item.Value.ToString()), true);
                            }
                            else if ("challenge_version_2".Equals(item.Key)) { 
                                db.SetInt("sttg/challengeversion2", Int32.Parse(item.Value.ToString()), true);
                                Context.GetInstance().PutData("mdsettingsctx", "sttg/challengeversion2", Int32.Parse(item.Value.ToString()), true);
                            }
                            else if ("dragon_sleeping_variant".Equals(item.Key)) { 
                                db.SetInt("sttg/dragonsleepingversion", Int32.Parse(item.Value.ToString()), true);
                                Context.GetInstance().PutData("mdsettingsctx", "sttg/dragonsleepingversion", Int32.Parse(item.Value.ToString()), true);
                            }
                            else if ("local_chest_merge_variant".Equals(item.Key)) { 
                                // The incoming key "local_chest_merge_variant" is stored as
                                // "sttg/lockedchestmerge", and the read path uses that storage key
                                // too.
                                db.SetInt("sttg/lockedchestmerge", Int32.Parse(item.Value.ToString()), true);
                                Context.GetInstance().PutData("mdsettingsctx", "sttg/lockedchestmerge", Int32.Parse(item.Value.ToString()), true);
                            }
                            else if ("purple_star_drop_rate".Equals(item.Key)) { 
                                db.SetInt("sttg/purplestardroprate", Int32.Parse(item.Value.ToString()), true);
                                Context.GetInstance().PutData("mdsettingsctx", "sttg/purplestardroprate", Int32.Parse(item.Value.ToString()), true);
                            }
                            // 14. initial gem drop
                            else if ("initial_gem_amount".Equals(item.Key))
                            {
                                // Unlike the other branches, a null or unparsable value is skipped
                                // here instead of throwing. For example "abc" makes TryParse fail
                                // and nothing is written. A value of "-1" parses and is stored,
                                // but the read path treats -1 as "not set".
                                int val = -1;
                                if (item.Value != null && Int32.TryParse(item.Value.ToString(), out val))
                                {
                                    db.SetInt("sttg/initialgemamount", val, true);
                                    Context.GetInstance().PutData("mdsettingsctx", "sttg/initialgemamount", val, true);
                                }
                            }
                        }
                    }
                }
            }
            // Logged on every call, whether or not any variant was stored.
            GGABTestUtils.logger.Info("Persisting ABTest configuration on Register success and loading it to Context completed.");
        }

        /// <summary>
        /// Pushes every stored A/B value back into the "mdsettingsctx" context. A missing key falls
        /// back to false for flags and 0 for states, so on a fresh install these context keys still
        /// exist with those defaults. Chalice data and the initial gem amount are the exceptions:
        /// they are only put into the context when a value was stored.
        /// </summary>
        public static void ReadPersistedABTestConfigToContext()
        {
            GGABTestUtils.logger.Info("Reading persisted ABTest configuration to Context.");

            IPersistencyService db = GGServices.GetDB();

            // Each flag is read and pushed right away, one key at a time, with the same storage
            // key used by the write path.
            bool sp_enabled = db.GetBool("sttg/starterpackenabled", false);
            Context.GetInstance().PutData("mdsettingsctx", "sttg/starterpackenabled", sp_enabled, true);

            bool pl_enabled = db.GetBool("sttg/premiumlandenabled", false);
            Context.GetInstance().PutData("mdsettingsctx", "sttg/premiumlandenabled", pl_enabled, true);

            bool ln_enabled = db.GetBool("sttg/localnotifenabled", false);
            Context.GetInstance().PutData("mdsettingsctx", "sttg/localnotifenabled", ln_enabled, true);

            bool rv_enabled = db.GetBool("sttg/rewardedenabled", false);
            Context.GetInstance().PutData("mdsettingsctx", "sttg/rewardedenabled", rv_enabled, true);

            bool ab_enabled = db.GetBool("sttg/alarmbonusenabled", false);
            Context.GetInstance().PutData("mdsettingsctx", "sttg/alarmbonusenabled", ab_enabled, true);

            bool rc_enabled = db.GetBool("sttg/retentionchestsenabled", false);
            Context.GetInstance().PutData("mdsettingsctx", "sttg/retentionchestsenabled", rc_enabled, true);

            bool dq_enabled = db.GetBool("sttg/questenabled", false);
            Context.GetInstance().PutData("mdsettingsctx", "sttg/questenabled", dq_enabled, true);

            bool timed_chest_enabled = db.GetBool("sttg/timedchestbundlesenabled", false);
            Context.GetInstance().PutData("mdsettingsctx", "sttg/timedchestbundlesenabled", timed_chest_enabled, true);

            // Int states default to 0 when the key is missing, so 0 cannot be told apart from
            // "never set".
            int timedChestBundleState = db.GetInt("sttg/premiumtimedbundlecheststate", 0);
            Context.GetInstance().PutData("mdsettingsctx", "sttg/premiumtimedbundlecheststate", timedChestBundleState, true);

            bool challenge_levels_enabled = db.GetBool("sttg/challengelevelsenabled", false);
            Context.GetInstance().PutData("mdsettingsctx", "sttg/challengelevelsenabled", challenge_levels_enabled, true);

            int premium_land_2_state = db.GetInt("sttg/premiumland2state", 0);
            Context.GetInstance().PutData("mdsettingsctx", "sttg/premiumland2state", premium_land_2_state, true);

            int premium_shop_2_state = db.GetInt("sttg/premiumshop2state", 0);
            Context.GetInstance().PutData("mdsettingsctx", "sttg/premiumshop2state", premium_shop_2_state, true);

            int challenge_version_2 = db.GetInt("sttg/challengeversion2", 0);
            Context.GetInstance().PutData("mdsettingsctx", "sttg/challengeversion2", challenge_version_2, true);

            int dragon_sleeping_variant = db.GetInt("sttg/dragonsleepingversion", 0);
            Context.GetInstance().PutData("mdsettingsctx", "sttg/dragonsleepingversion", dragon_sleeping_variant, true);

            int local_chest_merge_variant = db.GetInt("sttg/lockedchestmerge", 0);
            Context.GetInstance().PutData("mdsettingsctx", "sttg/lockedchestmerge", local_chest_merge_variant, true);

            int purple_star_rate_variant = db.GetInt("sttg/purplestardroprate", 0);
            Context.GetInstance().PutData("mdsettingsctx", "sttg/purplestardroprate", purple_star_rate_variant, true);

            // The context gets chalice data only when the database holds "sttg/chalicedata".
            // Otherwise this context key is left as it was.
            bool chaliceIsPersisted = db.HasKey("sttg/chalicedata");
            if (chaliceIsPersisted)
            {
                Context.GetInstance().PutData("mdsettingsctx", "sttg/chalicedata", ChaliceTestManager.GetChaliceData(), true);
            }

            // -1 marks "not set". With no stored value, or a stored -1, the context key is not
            // written, so readers must handle its absence.
            int initialGemAmount = db.GetInt("sttg/initialgemamount", -1);
            if (initialGemAmount != -1)
            {
                Context.GetInstance().PutData("mdsettingsctx", "sttg/initialgemamount", initialGemAmount, true);
            }

            GGABTestUtils.logger.Info("Reading persisted ABTest configuration to Context completed.");
        }
    }
}
