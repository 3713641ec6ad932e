using Xunit;

// The program keeps one graphics device, one settings instance and one main window in statics, so
// the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
