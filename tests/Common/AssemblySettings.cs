using Xunit;

// One collection on one test thread (see xunit.runner.json). Several tests run WinForms windows and message loops,
// and Mono's WinForms posts to the first thread that used it in the process, as a program has it on its one thread;
// and tests point process-wide settings (the registry folder, FRAKOCOM_GERAETE, SWCOM_GERAETE) at files of their own.
[assembly: CollectionBehavior(CollectionBehavior.CollectionPerAssembly, MaxParallelThreads = 1)]
