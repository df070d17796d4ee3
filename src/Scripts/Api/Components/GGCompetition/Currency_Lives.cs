/*
 * Rewrites its label every frame with the current lives count.
 */
using UnityEngine;
using BrataRen.MergeDragons;
using I2.Loc;

namespace BrataRen.MergeDragons.Components.GGCompetition
{
	public class Currency_Lives : MonoBehaviour 
	{
		public UILabel label;

		public void Update() 
		{
			label.text = string.Format("{0}", Currencies.Life);
		}
	}
}
