using UnityEngine;

namespace MyStalker
{
	/// <summary>
	/// Picks the ResourceId of the next enemy from the level's random table.
	/// </summary>
	public static class GetRandomEnemyId
	{
		// A roll of 0-99 takes the first pair whose MaxValue (a cumulative bound) is above it; no pair takes it: the GenericType.
		// A roll that lands on a pair moves up by 10 with the pheromone, 10 with rare and 20 with super rare unlocked, kept inside the pairs.
		public static string Get(bool isUsePheromone, bool isUnlockRarePheromone, bool isUnlockSuperRarePheromone, int level)
		{
			RandomLevel table = G.GM.GetNormalRandomLevel(level);
			int roll = Random.Range(0, 100);
			int lastMax = table.Pairs.Length > 0 ? table.Pairs[table.Pairs.Length - 1].MaxValue : 0;

			if (roll < lastMax)
			{
				int shift = (isUsePheromone ? 10 : 0) + (isUnlockRarePheromone ? 10 : 0) + (isUnlockSuperRarePheromone ? 20 : 0);
				roll = System.Math.Min(roll + shift, lastMax - 1);
			}

			foreach (RandomPair pair in table.Pairs)
			{
				if (roll < pair.MaxValue)
					return pair.EnemyType;
			}

			return table.GenericType;
		}
	}
}
