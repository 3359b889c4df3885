using Apex;
using Xunit;

namespace cyvania.Tests
{
    public class DemoTests
    {
        [Fact]
        public void Runs_from_its_start_to_its_exit_at_song_end()
        {
            shared.neuropol = null;
            neuronskene.neuron = null;
            Apexhelper.FC = 0;

            Show.Start();

            Assert.NotNull(shared.neuropol);
            Assert.Equal(3, neuronskene.neuron.vc);
            Assert.Equal(1, shared.kikkare.fc);
            Assert.True(Apexhelper.FC > 0);
        }
    }
}
