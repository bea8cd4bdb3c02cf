using MeshLib;
using Xunit;

namespace SinsuiComposer.Tests
{
    public class MeshCodeTests
    {
        [Fact]
        public void NeighboursCarryAndBorrowAtTheSecondLevelEdge()
        {
            // Row 7, column 0 of the 2nd level is its north-west corner (second level runs 0..7).
            var info = new MeshCodeInfo("5339709021900");

            Assert.Equal("5439000020000", info.GetUpperMeshcodeInfo().GetMeshcode4());
            Assert.Equal("5338779921919", info.GetLefterMeshcodeInfo().GetMeshcode4());
        }
    }
}
