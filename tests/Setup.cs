// The loop and the host are one static state, as in Unity's player: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
