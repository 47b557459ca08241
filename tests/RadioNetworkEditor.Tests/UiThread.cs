using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace RadioNetworkEditor.Tests
{
    /// <summary>
    /// [Fact] for this assembly (found before Xunit's own, being in the tests' namespace): each test runs on the one
    /// thread kept for the whole run, which uses WinForms first, as the program's main thread does. Mono's WinForms
    /// posts every BackgroundWorker completion and BeginInvoke to the thread that first made its synchronization
    /// context; when a run began with an engine task (its wait message is a form made on the worker's pool thread),
    /// no task, scan or ping of a later test ever completed. One thread also holds if xunit goes on to another pool thread.
    /// </summary>
    [XunitTestCaseDiscoverer("RadioNetworkEditor.Tests.UiFactDiscoverer", "RadioNetworkEditor.Tests")]
    public sealed class FactAttribute : Xunit.FactAttribute { }

    /// <summary>[Theory] run on the same thread as <see cref="FactAttribute"/>.</summary>
    [XunitTestCaseDiscoverer("RadioNetworkEditor.Tests.UiTheoryDiscoverer", "RadioNetworkEditor.Tests")]
    public sealed class TheoryAttribute : Xunit.TheoryAttribute { }

    public sealed class UiFactDiscoverer : FactDiscoverer
    {
        public UiFactDiscoverer(IMessageSink diagnosticMessageSink) : base(diagnosticMessageSink) { }

        protected override IXunitTestCase CreateTestCase(ITestFrameworkDiscoveryOptions discoveryOptions, ITestMethod testMethod, IAttributeInfo factAttribute)
        {
            return new UiTestCase(DiagnosticMessageSink, discoveryOptions.MethodDisplayOrDefault(), discoveryOptions.MethodDisplayOptionsOrDefault(), testMethod);
        }
    }

    public sealed class UiTheoryDiscoverer : TheoryDiscoverer
    {
        public UiTheoryDiscoverer(IMessageSink diagnosticMessageSink) : base(diagnosticMessageSink) { }

        protected override IEnumerable<IXunitTestCase> CreateTestCasesForDataRow(ITestFrameworkDiscoveryOptions discoveryOptions, ITestMethod testMethod, IAttributeInfo theoryAttribute, object[] dataRow)
        {
            yield return new UiTestCase(DiagnosticMessageSink, discoveryOptions.MethodDisplayOrDefault(), discoveryOptions.MethodDisplayOptionsOrDefault(), testMethod, dataRow);
        }
    }

    public sealed class UiTestCase : XunitTestCase
    {
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private static Thread thread;

        private static void Start()
        {
            // between tests the thread pumps its messages, for a continuation that a test posted to it
            thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                for (;;)
                {
                    Action next;
                    if (work.TryTake(out next, 20))
                        next();
                    else
                        Application.DoEvents();
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        [Obsolete("Called by the de-serializer", true)]
        public UiTestCase() { }

        public UiTestCase(IMessageSink diagnosticMessageSink, TestMethodDisplay methodDisplay, TestMethodDisplayOptions methodDisplayOptions, ITestMethod testMethod, object[] testMethodArguments = null)
            : base(diagnosticMessageSink, methodDisplay, methodDisplayOptions, testMethod, testMethodArguments) { }

        public override Task<RunSummary> RunAsync(IMessageSink diagnosticMessageSink, IMessageBus messageBus, object[] constructorArguments, ExceptionAggregator aggregator, CancellationTokenSource cancellationTokenSource)
        {
            TaskCompletionSource<RunSummary> done = new TaskCompletionSource<RunSummary>();
            lock (work)
                if (thread == null)
                    Start();
            work.Add(() => base.RunAsync(diagnosticMessageSink, messageBus, constructorArguments, aggregator, cancellationTokenSource).ContinueWith(t =>
            {
                if (t.IsFaulted)
                    done.SetException(t.Exception.InnerExceptions);
                else
                    done.SetResult(t.Result);
            }));
            return done.Task;
        }
    }
}
