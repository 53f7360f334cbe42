using Xunit;

// the tests drive WinForms windows: one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]
