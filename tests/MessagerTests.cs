/*
 * Exercises Messager's connection lifecycle and its Invoke round trip through a small BaseAPI
 * subclass, against a main app process started per test. A MessageEvents object records Connected,
 * ConnectDiscount and NotifyMessage, so a test can wait on them with timeouts. Invoke replies are
 * checked by their content, including under a thousand concurrent calls.
 */
using System.Linq;
using System.Threading.Tasks;
using LanneRo.Model.Entity;
using MessageChannel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Messager and BaseAPI against stubs/MainApp, one app key a test.
    /// </summary>
    public class MessagerTests
    {
        /// <summary>
        /// TestAPI exposes the protected InvokeAsync&lt;ApiResult&gt; so a test can call any method
        /// name with any data object.
        /// </summary>
        class TestAPI : BaseAPI
        {
            public TestAPI(Messager _messager) : base(_messager)
            {
            }

            public Task<ApiResult> Call(string method, object data)
            {
                return InvokeAsync<ApiResult>(method, data);
            }
        }

        [Fact]
        public void ConnectDiscountOnCloseThenTheWatchThreadReconnects()
        {
            MessageEvents events = new MessageEvents();
            Messager messager;
            using (new MainAppProcess())
            {
                // The first Connect consumes the first Connected release, so the later Wait on the
                // same semaphore can only succeed on a new connection.
                messager = events.Connect("ReconnectTest");
            }
            // Leaving the using block closes the main app's input and waits for it to exit, which
            // must drop the connection.
            Assert.True(events.discounted.Wait(20000), "ConnectDiscount was not raised");
            // A call while the main app is down gets no reply, so it ends as an error reply does.
            Task<string> call = messager.InvokeAsync("Test.Echo", new { });
            Assert.True(call.Wait(5000), "a call while disconnected never ended");
            // The call neither hangs nor throws: it ends with an empty string.
            Assert.Equal("", call.Result);
            using (new MainAppProcess())
            {
                // Starting a new main app on the same port must let the same Messager connect
                // again, without any new call from the test.
                Assert.True(events.connected.Wait(20000), "Connected was not raised again");
            }
        }

        [Fact]
        public void NotifyReachesNotifyMessage()
        {
            using (MainAppProcess mainApp = new MainAppProcess())
            {
                MessageEvents events = new MessageEvents();
                events.Connect("NotifyTest");

                // Type waits until the main app prints "NotifyTest connected", so the line is
                // never refused as an unknown app key.
                mainApp.Type("NotifyTest Test.Show {\"text\":\"hi\"}");

                string notified;
                Assert.True(events.notified.TryTake(out notified, 20000));
                // MessageEvents joins cmd and data with a space, so the recorded text is the typed
                // line without its app key.
                Assert.Equal("Test.Show {\"text\":\"hi\"}", notified);
            }
        }

        [Fact]
        public async Task InvokeAwaitsTheReplyAndAnErrorGivesNull()
        {
            using (MainAppProcess mainApp = new MainAppProcess())
            {
                MessageEvents events = new MessageEvents();
                TestAPI api = new TestAPI(events.Connect("InvokeTest"));
                // The stand-in answers the methods it has sent to this app key as commands.
                mainApp.Type("InvokeTest Test.Echo {}");
                string notified;
                // The main app records the method before it sends the Notify, so once the Notify
                // has arrived, the Invoke below is accepted.
                Assert.True(events.notified.TryTake(out notified, 20000));

                ApiResult result = await api.Call("Test.Echo", new { text = "hi" });

                Assert.True(result.success);
                // The reply echoes the call's data serialized without indentation, so { text =
                // "hi" } comes back as {"text":"hi"}.
                Assert.Equal("{\"text\":\"hi\"}", result.data);
                // Test.Unknown was never notified, so the main app replies with null data and an
                // error, which yields null.
                Assert.Null(await api.Call("Test.Unknown", new { }));

                // Calls from many threads at once each get their own reply.
                for (int round = 0; round < 5; round++)
                {
                    Task<ApiResult>[] calls = new Task<ApiResult>[1000];
                    // Each call carries its own index, and each reply must carry that same index
                    // back. Replies are therefore matched by request and not by arrival order;
                    // five rounds of 1000 are run.
                    Parallel.For(0, calls.Length, i => calls[i] = api.Call("Test.Echo", new { i }));
                    Assert.True(Task.WaitAll(calls, 20000), "a call made beside others never ended");
                    Assert.All(Enumerable.Range(0, calls.Length), i => Assert.Equal("{\"i\":" + i + "}", calls[i].Result.data));
                }
            }
        }
    }
}
