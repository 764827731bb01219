using Xunit;

// The LAN search binds UDP port 22222 of each local address, so two searches cannot overlap.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
