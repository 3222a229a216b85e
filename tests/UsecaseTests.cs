/*
 * Tests use case loading and project mode for one user on the shared StandIn server. Loading
 * "Fire" into "collab" makes it the user's context. Loading again returns the same project unless
 * the third argument is true, which gives a new project. After a switch to Simulate, the mode
 * shows in both the server's context and the local one. Finally, another user's forced reload
 * replaces the project, so the first user's setProjectMode fails with NotFound.
 */
using fr_ixvitor_evremex_model;
using obtaza;
using ralnovik;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace backend_tests
{
    [Collection("stand-in")]
    public class UsecaseTests
    {
        private StandInFixture fixture;

        public UsecaseTests(StandInFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task aUsecaseIsLoadedOnceAndBecomesTheUsersContext()
        {
            SystemUser user = StandInFixture.newUser();
            RestDriver driver = fixture.driver(user);
            MetaModelsDriverClient metaModels = driver.metaModelDriver;
            EventsDriverClient eventDriver = driver.eventDriver;
            // Predefined use cases come back in this order.
            Assert.Equal(new[] { "Flood", "Fire" }, (await metaModels.getPredefinedUsecaseDefinitions()).Select(d => d.name));
            completeUsecaseDefinition fire = await metaModels.findPredefinedUsecaseDefinitionByName("Fire");
            // An unknown name returns null instead of throwing.
            Assert.Null(await metaModels.findPredefinedUsecaseDefinitionByName("Earthquake"));

            Assert.False(await metaModels.isAlreadyLoadedUsecase(fire, "collab"));
            UsecaseContext loaded = await metaModels.loadUsecase(fire, "collab");
            Assert.True(await metaModels.isAlreadyLoadedUsecase(fire, "collab"));
            Assert.Same(loaded, user.getUsecaseContext());
            Assert.Equal("fire-domain", loaded.getEffectiveDomain().name);
            Assert.Equal("Fire", loaded.getKnowledgeSpaceName());
            Assert.Equal("collab", loaded.getCollaborationName());

            // A second load without forcing keeps the same project id.
            Assert.Equal(loaded.getProject().id, (await metaModels.loadUsecase(fire, "collab")).getProject().id);
            UsecaseContext reloaded = await metaModels.loadUsecase(fire, "collab", true);
            // Forcing a reload creates a project with a new id.
            Assert.NotEqual(loaded.getProject().id, reloaded.getProject().id);

            Exception e = await Assert.ThrowsAsync<Exception>(() => metaModels.loadUsecase(fire, null));
            Assert.Equal("Collaboration of user cannot be null !!!", e.Message);

            Assert.False(eventDriver.isSimulation());
            await metaModels.setProjectMode(ProjectMode.Simulate);
            // isSimulation follows the mode set through the metamodel driver without any reload.
            Assert.True(eventDriver.isSimulation());
            Assert.Equal("Simulate", PropertyUtil.findPropertyByName("mode", (await metaModels.getUsecaseContext("Fire", "collab")).getProject().property).value);
            // The local context sees the new mode as well as the server copy read just above.
            Assert.Equal("Simulate", PropertyUtil.findPropertyByName("mode", user.getUsecaseContext().getProject().property).value);

            // A different user's forced reload of the same use case and collaboration replaces the
            // project that this user's context still points to.
            await fixture.driver(StandInFixture.newUser()).metaModelDriver.loadUsecase(fire, "collab", true);
            e = await Assert.ThrowsAsync<Exception>(() => metaModels.setProjectMode(ProjectMode.Real));
            Assert.StartsWith("NotFound: ", e.Message);
        }
    }
}
