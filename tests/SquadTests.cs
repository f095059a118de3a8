using System;
using System.Linq;
using System.Text;
using Seldevel.Persistence;
using Xunit;

namespace IxdaRex.Tests
{
    public class SquadTests
    {
        /// <summary>
        /// The squad reads a session file (LoadPP2's first step) with the P++ reader ComponentQueue,
        /// which stops at the file's title check: the reader wants the literal title and the hidden
        /// one (ImageStream 54567) at once, so no file passes it.
        /// </summary>
        [Fact]
        public void ASessionFileReadByTheSquadStopsAtTheReadersTitleCheck()
        {
            var file = new byte[] { 0xFF }.Concat(Encoding.ASCII.GetBytes(ImageStream.ReduceMethod(54567))).Concat(new byte[16]).ToArray();

            var stop = Assert.ThrowsAny<Exception>(() => new Squad().OrderVector(file, null, false, -1, null, out _, out _));

            Assert.Equal(ImageStream.ReduceMethod(54950), stop.Message);
        }
    }
}
