using Xunit;

// The job database, the settings database and the program's statics are shared by the whole run, so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
