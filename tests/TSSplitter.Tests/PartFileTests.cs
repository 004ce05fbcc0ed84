/*
 * Unit tests for PartFile cut positions on a chain built by Linked, where each part's Previous and
 * Next are set like neighbours in the list.
 */
using System;
using Xunit;

namespace TSSplitter.Tests
{
	public class PartFileTests : Gui
	{
		private static PartFile[] Linked(params long[] sizes)
		{
			PartFile[] parts = new PartFile[sizes.Length];
			for (int i = 0; i < sizes.Length; i++)
			{
				parts[i] = new PartFile("part" + i, sizes[i]);
				if (i > 0)
				{
					parts[i].Previous = parts[i - 1];
					parts[i - 1].Next = parts[i];
				}
			}
			return parts;
		}

		[Fact]
		public void CurrentPositionCutsOnPacketsBetweenItsNeighbours()
		{
			PartFile[] parts = Linked(1880, 1880, 1000);

			// 188*12+5 = 2261 rounds up to the next packet, 2444, which also becomes part 0's
			// size; part 2's start stays at 3760.
			parts[1].CurrentPosition = 188 * 12 + 5;
			Assert.Equal(188 * 13, parts[1].CurrentPosition);
			Assert.Equal(188 * 13, parts[0].Size);
			Assert.Equal(3760, parts[2].CurrentPosition);

			// Zero clamps to one packet past the previous part's start. long.MaxValue clamps to
			// 4700, the last packet boundary before the end at 4760. The first part never moves
			// from 0.
			parts[1].CurrentPosition = 0;
			Assert.Equal(188, parts[1].CurrentPosition);

			parts[2].CurrentPosition = long.MaxValue;
			Assert.Equal(188 * 25, parts[2].CurrentPosition);
			Assert.Equal(4760, parts[2].CurrentPosition + parts[2].Size);

			parts[0].CurrentPosition = 376;
			Assert.Equal(0, parts[0].CurrentPosition);
		}

		[Fact]
		public void TimeRoundTripsWithAKnownRateOnly()
		{
			PartFile[] parts = Linked(18800, 18800);

			// Without a known rate, setting Time leaves the position alone. At 1000 bytes per
			// second, 3 s is 3000 bytes, which rounds up to 3008 = 16*188 and reads back as
			// exactly 3 s.
			parts[1].Time = DateTime.Today.AddSeconds(3);
			Assert.Equal(18800, parts[1].CurrentPosition);

			PartFile.BytesPerSecond = 1000;
			parts[1].Time = DateTime.Today.AddSeconds(3);
			Assert.Equal(3008, parts[1].CurrentPosition);
			Assert.Equal(TimeSpan.FromSeconds(3), parts[1].Time.TimeOfDay);
		}
	}
}
