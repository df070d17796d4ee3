/*
 * Records new scores, returns the high score and notifies listeners with a long value.
 */
using System;


namespace BrataRen.Framework.Services.HiScore
{
	public interface IHighScore : IProvider, IService
	{
		void NewScore(long score);
		long GetHighScore();

		void AddListener(Action<long> listener);
		void RemoveListener(Action<long> listener);
	}
}
