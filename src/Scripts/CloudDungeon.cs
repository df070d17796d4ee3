/*
 * Helpers for cloud dungeon fog areas locked behind keyholes. MakeCellKeyhole marks a board cell
 * as a keyhole for one fog group and places a key silhouette on it, using CreateSilhoutte.
 * FitsKeyhole checks whether an object matches a keyhole by prefab name. UnlockCloudDungeon unfogs
 * the area, then uses FindKeyholeCellForFogId to mark that keyhole unlocked and remove its
 * silhouette. All lookups go through Board.Instance.
 */
using UnityEngine;
using System;

namespace BrataRen.MergeDragons
{
    public static class CloudDungeon
    {
        public static bool FitsKeyhole(DrawnObject possibleKey, Cell keyholeCell)
        {
            // Matches only on prefab name, using ordinal, case-sensitive string equality.
            return possibleKey.Definition.PrefabName.Equals(keyholeCell.KeyObjectDefinition.PrefabName);
        }


        /// <summary>
        /// Compares enum member names, not values. A FogGroupID counts if CloudDungeonFogGroupID
        /// has a member with the same name. Undefined values give a null name, which is not in the
        /// array, so the result is false.
        /// </summary>
        public static bool IsCloudDungeonFogId(FogGroupID fogId)
        {
            string[] cloudDungeondIds = Enum.GetNames(typeof(CloudDungeonFogGroupID));
            string fogIdName = Enum.GetName(typeof(FogGroupID), fogId);
            return Array.IndexOf(cloudDungeondIds, fogIdName) >= 0;
        }

        /// <summary>
        /// Linear scan of every board cell. Returns the first keyhole for the fog group, or null
        /// when there is none.
        /// </summary>
        public static Cell FindKeyholeCellForFogId(FogGroupID fogId)
        {
            foreach (Cell cell in Board.Instance.AllCells)
            {
                if (cell.IsKeyhole && cell.KeyedFogGroupId == fogId)
                {
                    return cell;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns early when the ID is not a cloud dungeon ID or the fog map has no area for it.
        /// Otherwise it unfogs the area, then clears the keyhole state and destroys the silhouette
        /// and its reference, so the keyhole cannot be unlocked twice.
        /// </summary>
        public static void UnlockCloudDungeon(FogGroupID fogId)
        {
            if (!IsCloudDungeonFogId(fogId))
            {
                return;
            }

            if (!Board.Instance.m_fogMap.FogAreas.ContainsKey(fogId))
            {
                return;
            }

            Board.Instance.m_fogMap.FogAreas[fogId].Unfog();
            Globals.CreateFromPrefabAt("ParticleRoot_ChestUnlock", Board.Instance.m_fogMap.FogAreas[fogId].transform.position);
            Cell keyholeCell = FindKeyholeCellForFogId(fogId);
            if (keyholeCell != null)
            {
                Globals.CreateFromPrefabAt("ParticleRoot_KeyholeUnlock_CloudDungeon", keyholeCell.Occupant.DrawnObjectPosition);
                keyholeCell.IsUnlocked = true;
                keyholeCell.KeyObjectSilhoutte.drawnObject.DestroyDrawnObject();
                keyholeCell.KeyObjectSilhoutte = null;
                keyholeCell.TryRemovePendingKeyholeParticles();
            }
        }

        /// <summary>
        /// The returned component keeps a reference to the drawn object so that UnlockCloudDungeon
        /// can destroy it later.
        /// </summary>
        public static Component_KeyObject CreateSilhoutte(string prefabName, MetaCell atCell)
        {
            var keyObject = DrawnObject.Create(prefabName);
            keyObject.SetRootPosition(new Vector2(atCell.X, atCell.Y));
            keyObject.InitAsKeyhole();
            var silhoutteComponent = keyObject.gameObject.AddComponent<Component_KeyObject>();
            silhoutteComponent.drawnObject = keyObject;
            return silhoutteComponent;
        }

        public static void MakeCellKeyhole(MetaCell metaCell, FogGroupID fogId, MatchObjectDefinition keyDefinition)
        {
            // Keyhole state lives on the anchor cell, while the silhouette is positioned at the
            // meta cell's X and Y.
            Cell cell = metaCell.Anchor;
            cell.IsKeyhole = true;
            cell.KeyedFogGroupId = fogId;
            cell.KeyObjectDefinition = keyDefinition;
            cell.KeyObjectSilhoutte = CreateSilhoutte(keyDefinition.PrefabName, metaCell);

            if (cell.Dead)
            {
                cell.KeyObjectSilhoutte.MakeDead();
            }
        }

        /// <summary>
        /// Walks the jagged death grid column by column and returns true at the first tile with a
        /// nonzero DeadLevelValue that is still under fog. Null tiles are skipped.
        /// </summary>
        public static bool IsThereAnyCellWithFogAndDead()
        {
            TiledTile[][] deadMap = Board.Instance.m_mapData.Death;
            for (int x = 0; x < deadMap.Length; ++x)
            {
                for (int y = 0; y < deadMap[x].Length; ++y)
                {
                    TiledTile deathTile = deadMap[x][y];
                    if (deathTile == null)
                    {
                        continue;
                    }

                    if (deathTile.DeadLevelValue != 0 && !Board.Instance.m_fogMap.IsClearAt(x, y))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
