// The stand-in engine hosted in the test process keeps saved printer settings and sends every job
// to every open printer monitor, and Mono's WinForms is not safe on two UI threads: the test
// classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
