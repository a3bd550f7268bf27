// The program keeps much state in static fields (ProjectMng, JgScale, AppSettings).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
