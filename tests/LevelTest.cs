using UnityEngine;

// The engine stand-in is static, so the tests run one at a time, each on a fresh loop.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class LevelTest
{
	protected LevelTest () { PlayerLoop.Reset(); }

	protected static void Steps (int frames)
	{
		for (int i = 0; i < frames; i++)
			PlayerLoop.Step(0.02f);
	}
}
