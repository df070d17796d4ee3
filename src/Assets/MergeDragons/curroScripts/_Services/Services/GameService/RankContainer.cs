using System;

namespace BrataRen.Framework.Services.GameService
{
	/// <summary>
	/// The player's rank, as the game service reports it when loaded.
	/// </summary>
	public class RankContainer : EventArgs
	{
	}
}
