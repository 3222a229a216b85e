/*
 * Tests how an app user's tasks travel over its WebSocket channel on the shared StandIn server.
 * Three private handler classes queue whatever the channel pushes: new tasks, process responses
 * and cancels. They use ConcurrentQueues because the callbacks arrive off the test thread, and the
 * test polls their counts with waitFor. The main test logs Alice in and runs two processes limited
 * to the current user. It completes the first task to get a response, and cancels the second
 * process to get a cancel. The other test shows that login needs user functions unless it is
 * called with false.
 */
using fr_ixvitor_evremex_model;
using obtaza;
using obtaza_app;
using obtaza_listeners;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace backend_tests
{
    [Collection("stand-in")]
    public class TodoTests
    {
        private StandInFixture fixture;

        public TodoTests(StandInFixture fixture)
        {
            this.fixture = fixture;
        }

        private class Todo : AppWSockTODOFunction
        {
            public ConcurrentQueue<AppTask> received = new ConcurrentQueue<AppTask>();

            public override void onReceiveTask(AppTask newTask)
            {
                received.Enqueue(newTask);
            }
        }

        private class Response : WSockProcessResponseFunction
        {
            public ConcurrentQueue<sendASyncResponse> received = new ConcurrentQueue<sendASyncResponse>();

            public override void onReceiveProcessResponse(sendASyncResponse response)
            {
                received.Enqueue(response);
            }
        }

        private class Cancel : WSockProcessCancelFunction
        {
            public ConcurrentQueue<cancel> received = new ConcurrentQueue<cancel>();

            public override void onCancel(cancel cancel)
            {
                received.Enqueue(cancel);
            }
        }

        [Fact]
        public async Task aUserReceivesDoesAndLosesTasksOnItsChannel()
        {
            RestDriver driver = await fixture.driverIn("Flood");
            List<AppUser> users = await driver.appUserTaskDriver.refreshUsers();
            // Users come back in the order u1, u2, so index 0 is Alice and index 1 serves as the
            // other user later on.
            Assert.Equal(new[] { "u1", "u2" }, users.Select(u => u.getId()));
            AppUser alice = users[0];
            Assert.Equal("Alice Martin", alice.getUserName());
            Assert.Equal("Fire brigade", Assert.Single(alice.getManagedOrganisations()).name);

            Todo todo = new Todo();
            Response response = new Response();
            Cancel cancel = new Cancel();
            // The behaviours must be set before login; the second test shows that login without
            // them throws.
            alice.affectTaskBehaviours(new List<AppWSockUserFunction> { todo, response, cancel });
            Assert.True(await alice.login());
            // Waits until the server counts one subscriber on the user's channel, so the task
            // pushed by the next process is not sent before the subscription exists.
            await StandInFixture.waitFor(() => fixture.standIn.listeners("rioxo/u1") == 1);

            string done = await fixture.runProcess(driver, true);
            await StandInFixture.waitFor(() => todo.received.Count == 1);
            AppTask task = todo.received.Single();
            Assert.Same(task, alice.findTaskById(task.getId()));
            Assert.Equal(StatusType2.TODO, (await alice.refreshTodoList()).Single(t => t.getId() == task.getId()).status);
            task.status = StatusType2.DONE;
            // Setting DONE and calling updateTask makes the server push a process response
            // carrying the id that runProcess returned.
            await task.updateTask();
            await StandInFixture.waitFor(() => response.received.Count == 1);
            Assert.Equal(done, response.received.Single().processInstanceId);

            string cancelled = await fixture.runProcess(driver, true);
            await StandInFixture.waitFor(() => todo.received.Count == 2);
            // The cancel is sent only after the second task has arrived, so the cancel refers to a
            // process whose task the user already holds.
            await driver.processDriver.cancel(cancelled);
            await StandInFixture.waitFor(() => cancel.received.Count == 1);
            Assert.Equal(cancelled, cancel.received.Single().processInstanceId);
            AppTask second = todo.received.Last();
            // Completing the task of a cancelled process still succeeds, but the single-response
            // assert below shows that no second response is pushed.
            Assert.True(await alice.updateTask(second, StatusType2.DONE));
            Assert.Equal(StatusType2.DONE, (await alice.refreshTodoList()).Single(t => t.getId() == second.getId()).status);
            Assert.Single(response.received);
            // Another user cannot update Alice's task; the server reports NotFound.
            Exception e = await Assert.ThrowsAsync<Exception>(() => users[1].updateTask(second, StatusType2.DONE));
            Assert.StartsWith("NotFound: ", e.Message);
            // Wrapping the same task for users[1] fails the same way when updateTask is called on
            // it.
            await Assert.ThrowsAsync<Exception>(() => new AppTask(second.getTask(), users[1]).updateTask());

            Assert.True(await alice.logout());
            // Logout removes the subscription, so the listener count drops back to 0.
            await StandInFixture.waitFor(() => fixture.standIn.listeners("rioxo/u1") == 0);
        }

        [Fact]
        public async Task aUserWithoutFunctionsCannotSubscribeToItsTasks()
        {
            AppUser bruno = (await fixture.driver(StandInFixture.newUser()).appUserTaskDriver.refreshUsers()).Single(u => u.getId() == "u2");
            // login throws synchronously, before any Task is returned, which is why Assert.Throws
            // is used here instead of ThrowsAsync.
            Exception e = Assert.Throws<Exception>(() => { Task<bool> login = bruno.login(); });
            Assert.Equal("No user function set", e.Message);
            // Passing false skips the user-function check.
            Assert.True(await bruno.login(false));
            Assert.True(await bruno.logout());
        }
    }
}
