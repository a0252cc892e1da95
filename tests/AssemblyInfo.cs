using Xunit;

// Windows Forms under Mono keeps one X connection; tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
