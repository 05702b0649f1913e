// The stand-in host reads its queues folder from environment variables, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
