// The parts keep process-wide singletons (PEMain, TaskManager, the channel list, the guide):
// tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
