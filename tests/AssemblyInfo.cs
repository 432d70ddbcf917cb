using Xunit;

// The service tests share the static service state and Mono's WCF listener: run the tests one
// after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
