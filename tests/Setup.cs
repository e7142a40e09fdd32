using Xunit;

// The engine stand-in is one process-wide world, as Unity's is: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
