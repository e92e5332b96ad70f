/*
 * Draws indices from a discrete distribution using alias tables, at constant cost per draw. The
 * constructor gives each index a keep-probability and one alias index. next then picks a column
 * uniformly and flips a biased coin to return either that column or its alias. The tables are
 * written only in the constructor.
 */
using System;
using System.Collections.Generic;

namespace Garletix.Common
{
	public class AliasMethod
	{
		/// <summary>
		/// For each column, the index returned when its coin toss fails.
		/// </summary>
		private int[] _alias;


		/// <summary>
		/// For each column, the chance of keeping the column itself, scaled to the range 0 to 1.
		/// </summary>
		private double[] _probability;

		public AliasMethod(List<double> probabilities)
		{
			_probability = new double[probabilities.Count];
			_alias = new int[probabilities.Count];

			// Assumes the weights sum to 1, so each column holds exactly one average share.
			var average = 1.0 / probabilities.Count;

			var less = new Stack<int>();
			var more = new Stack<int>();
			for (var i = 0; i < probabilities.Count; i++)
			{
				if (probabilities[i] < average)
					less.Push(i);
				else
					more.Push(i);
			}

			while (less.Count > 0 && more.Count > 0)
			{
				var lowIdx = less.Pop();
				var highIdx = more.Pop();

				// Example: weights [0.5, 0.3, 0.2] give average 1/3; index 2 first gets 0.2*3 =
				// 0.6 with alias 0.
				_probability[lowIdx] = probabilities[lowIdx] * probabilities.Count;
				_alias[lowIdx] = highIdx;

				// This changes the caller's list in place, moving the weight that was given to the
				// low column out of the high one.
				probabilities[highIdx] = probabilities[highIdx] + probabilities[lowIdx] - average;
				if (probabilities[highIdx] < average)
					less.Push(highIdx);
				else
					more.Push(highIdx);
			}

			// Leftovers are left only by rounding, so they are treated as full columns.
			while (less.Count > 0)
				_probability[less.Pop()] = 1;

			while (more.Count > 0)
				_probability[more.Pop()] = 1;
		}

		/// <summary>
		/// 根据随机分布抽取一个元素
		/// </summary>
		/// <returns></returns>
		public int next()
		{
			long tick = DateTime.Now.Ticks;
			int seed = (int)(tick & 0xffffffffL) | (int)(tick >> 32);
			// A new Random is created and seeded on every call, mixing the clock, a Guid hash and
			// another Random.
			seed = seed + Guid.NewGuid().GetHashCode() + new System.Random().Next(0, 100);
			Random random = new Random(seed);

			var column = random.Next(_probability.Length);
			var coinToss = random.NextDouble() < _probability[column];
			return coinToss ? column : _alias[column];
		}
	}
}
