/*
 * Service contract for bundle offers. It registers bundles, looks up a bundle and its status by id
 * string, refreshes bundle data, starts or stops per-bundle timers, and turns a bundle into loot
 * contents for a drawn chest object.
 */
using System;

namespace BrataRen.MergeDragons
{
    public interface IBundleManager : global::BrataRen.Framework.Services.IProvider, global::BrataRen.Framework.Services.IService
    {
        void AddBundle(BundleData i_bundle);
        BundleData GetBundle(String i_bundleId);
        BundleStatus GetBundleStatus(String i_bundleId);
        void RefreshBundleData();
        void StartBundleTimer(String i_bundleID, bool i_listen = true);
        void StopBundleTimer(String i_bundleID);
        void CreateLootContentsFromBundle(BundleData i_bundleData, DrawnObject i_bundleChestDrawnObject);
    }
}
