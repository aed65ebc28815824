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
            using (new MainAppProcess())
            {
                events.Connect("ReconnectTest");
            }
            Assert.True(events.discounted.Wait(20000), "ConnectDiscount was not raised");
            using (new MainAppProcess())
            {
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

                mainApp.Type("NotifyTest Test.Show {\"text\":\"hi\"}");

                string notified;
                Assert.True(events.notified.TryTake(out notified, 20000));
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
                Assert.True(events.notified.TryTake(out notified, 20000));

                ApiResult result = await api.Call("Test.Echo", new { text = "hi" });

                Assert.True(result.success);
                Assert.Equal("{\"text\":\"hi\"}", result.data);
                Assert.Null(await api.Call("Test.Unknown", new { }));
            }
        }
    }
}
