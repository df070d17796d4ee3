/*
 * Static helpers over DrawnObject.Buildables: one reports whether any building can take work, and
 * the other tries buildings in random order and sends the monster to the first that accepts its
 * reservation.
 */
using UnityEngine;

public class Buildings {

	public static bool BuildingAvailableForWork() {
		foreach (var building in DrawnObject.Buildables) {
			if (building.Build_IsAvailable()) { return true; }
		}

		return false;
	}

	public static bool TryReserveABuildTarget(Monster monster, AutonomyLevelID autonomyLevel) {
		var randomizedBuildings = Globals.RandomizedListCopy(DrawnObject.Buildables);
		foreach (var building in randomizedBuildings) {
			if (building.TryReserveForBuild(monster)) {
				monster.InitiateBuildOnReservedObject(building, autonomyLevel);
				return true;
			}
		}

		return false;
	}

}
