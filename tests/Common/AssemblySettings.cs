using Xunit;

// Several tests run WinForms dialogs and message loops; under Mono two of those on parallel threads can
// block each other, so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
