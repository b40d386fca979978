using Xunit;

// The game keeps its managers in statics, as Unity games do: one game runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
