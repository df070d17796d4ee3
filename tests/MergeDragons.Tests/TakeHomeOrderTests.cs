using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>The order in which the objects of a level are offered to take home.</summary>
	public class TakeHomeOrderTests : PlayerLoopFixture
	{
		public override void Dispose()
		{
			DrawnObject.DrawnObjectLists.Clear();
			base.Dispose();
		}

		// An object of the level filed under its definition. Its GameObject stays inactive: waking a drawn object needs its root prefab.
		static DrawnObject Place<T>(string prefabName, string chain, int chainPosition, bool canTakeHome = true) where T : DrawnObject
		{
			MatchObjectDefinition definition = new MatchObjectDefinition { PrefabName = prefabName, EnglishChainName = chain, ChainPosition = chainPosition, CanTakeHome = canTakeHome };
			GameObject gameObject = new GameObject(prefabName);
			gameObject.SetActive(false);
			T drawnObject = gameObject.AddComponent<T>();
			drawnObject.Definition = definition;
			DrawnObject.DrawnObjectLists.Add(definition, new List<DrawnObject> { drawnObject });
			return drawnObject;
		}

		[Fact]
		public void DragonsComeFirst_ThenEachChainHighestFirst_AndWhatCannotGoHomeStays()
		{
			DrawnObject grass1 = Place<DrawnObject>("Grass_1", "Grass", 1);
			DrawnObject tree3 = Place<DrawnObject>("Tree_3", "Tree", 3);
			DrawnObject grass4 = Place<DrawnObject>("Grass_4", "Grass", 4);
			Place<DrawnObject>("Tombstone_1", "Tombstone", 1, false);
			DrawnObject dragon1 = Place<Monster>("Dragon_1", "Dragon", 1);
			DrawnObject grass4b = Place<DrawnObject>("Grass_4b", "Grass", 4);

			Assert.Equal(new[] { dragon1, grass4, grass4b, grass1, tree3 }, DrawnObject.GetCanBringHomeList());
		}
	}
}
