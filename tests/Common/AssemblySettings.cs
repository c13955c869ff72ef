using Xunit;

// Several tests run WinForms dialogs and message loops, which under Mono can block each other on parallel
// threads, and tests point process-wide settings (the registry folder, FRAKOCOM_GERAETE, SWCOM_GERAETE) at
// files of their own: the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
