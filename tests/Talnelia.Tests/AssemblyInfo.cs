// Windows Forms and the licence store (XDG_CONFIG_HOME) are shared by the whole process: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
