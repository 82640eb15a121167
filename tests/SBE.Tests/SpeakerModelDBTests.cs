/*
 * Loads the speaker model database and checks lookups by model ID and by index. Model ID 1 sits at
 * index 0. An unknown ID, an index equal to the count, and -1 all give null.
 */
using Meltazo;
using Xunit;

namespace SBE.Tests
{
    public class SpeakerModelDBTests
    {
        [Fact]
        public void LoadedModelIsFoundByIdAndIndexWithItsSpeakerConfig()
        {
            SpeakerModelDB db = new SpeakerModelDB();
            Assert.True(db.LoadSpeakerModels());

            SpeakerModelData model = db.FindSpeakerModelData(1);
            Assert.Equal("E-MU XM7", model.ModelDisplayName);
            Assert.Equal(0x3003u, model.SpeakerConfig);
            // Assert.Same shows that both lookups return one shared instance.
            Assert.Same(model, db.GetSpeakerModelData(0));
        }

        [Fact]
        public void UnknownModelIdAndIndexGiveNull()
        {
            SpeakerModelDB db = new SpeakerModelDB();
            db.LoadSpeakerModels();

            Assert.Null(db.FindSpeakerModelData(7));
            Assert.Null(db.GetSpeakerModelData(db.GetSpeakerModelCount()));
            Assert.Null(db.GetSpeakerModelData(-1));
        }
    }
}
