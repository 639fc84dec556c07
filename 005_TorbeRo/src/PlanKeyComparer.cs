/*
 * Compares plan keys by id and normalized path; the hash is built from the same two values, so
 * equal keys hash alike.
 */
using System.Collections.Generic;

internal class PlanKeyComparer : IEqualityComparer<PlanKey>
{
	public bool Equals(PlanKey x, PlanKey y)
	{
		return x.PlanId == y.PlanId && x.NormalizedPath == y.NormalizedPath;
	}

	public int GetHashCode(PlanKey key)
	{
		return string.Concat(key.PlanId, key.NormalizedPath).GetHashCode();
	}
}
